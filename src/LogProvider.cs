/*
 * Declares a logging contract with plain and format-string log and assert overloads, plus track
 * for string key-value data.
 */
using System.Collections.Generic;

namespace TalsaTo {
    public interface LogProvider {
        void log(string data);

        void log(string format, params object[] args);

        void assert(bool condition, string message);

        void assert(bool condition, string format, params object[] args);

        void track(Dictionary<string, string> data);
    }
}
