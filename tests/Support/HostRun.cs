using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TalsaTo.Tests
{
    /// <summary>
    /// Runs the host program as a player does: a process of its own with its own data folder, commands typed on
    /// standard input, one screen (or message) answered for each.
    /// </summary>
    public class HostRun
    {
        public List<string> answers;
        public string errors;
        public int exitCode;

        public static HostRun play(string dataFolder, params string[] commands)
        {
            return play(dataFolder, new Dictionary<string, string>(), commands);
        }

        public static HostRun play(string dataFolder, Dictionary<string, string> environment, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The machine's settings stay out of the run unless a test gives them: tests in this process change some.
            foreach (string variable in new[] { "TZ", "http_proxy", "https_proxy", GoogleMobileAds.Api.MobileAds.NO_FILL_VARIABLE })
            {
                start.Environment.Remove(variable);
            }
            start.Environment[UnityEngine.Application.PERSISTENT_DATA_PATH_VARIABLE] = dataFolder;
            start.Environment[UnityEngine.SystemInfo.POWER_SUPPLY_PATH_VARIABLE] = dataFolder;
            start.Environment["LC_ALL"] = "en_US.UTF-8";
            foreach (KeyValuePair<string, string> pair in environment)
            {
                start.Environment[pair.Key] = pair.Value;
            }
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Close();
                System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return new HostRun
                {
                    answers = output.Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries).ToList(),
                    errors = errors.Result,
                    exitCode = process.ExitCode,
                };
            }
        }

        /// <summary>
        /// The screen after the given command; 0 is the screen at start.
        /// </summary>
        public Screen screen(int index)
        {
            return new Screen(answers[index]);
        }

        public Screen last { get { return new Screen(answers.Last(answer => answer.StartsWith("Time"))); } }

        public static string newFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "talsato-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// One screen of the host's text: the top bar, the piles and the lines about buttons, dialogs and halos.
    /// </summary>
    public class Screen
    {
        public string text;
        public Dictionary<string, List<string>> piles = new Dictionary<string, List<string>>();

        public Screen(string text)
        {
            this.text = text;
            foreach (string line in text.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && colon <= 5 && !line.StartsWith("Time"))
                {
                    piles[line.Substring(0, colon)] = line.Substring(colon + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
                }
            }
        }

        public List<string> this[string pile] { get { return piles[pile]; } }

        public string top { get { return text.Split('\n')[0]; } }

        public string pile(string name) { return string.Join(" ", piles[name]); }

        public bool has(string fragment) { return text.Contains(fragment); }
    }
}
