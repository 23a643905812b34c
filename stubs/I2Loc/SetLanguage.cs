// Stand-in for I2 Localization (I2.Loc): SetLanguage and the current language. No texts are translated.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; }
    }

    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage()
        {
            LocalizationManager.CurrentLanguage = _Language;
            Debug.Log("[I2.Loc] CurrentLanguage = " + _Language);
        }
    }
}
