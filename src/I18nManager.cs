/*
 * Reports the device's system language as given by Unity's Application.systemLanguage, with no
 * caching or override.
 */
using MySingleton;
using UnityEngine;

namespace TalsaTo
{
    public class I18nManager : SingletonBase<I18nManager>
    {
        public I18nManager()
        {
        }

        public SystemLanguage getLanguage()
        {
            return Application.systemLanguage;
        }
    }
}
