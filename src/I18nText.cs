/*
 * At start, sets the attached Text to the translation found by parsing myI18nEnum as an enum name.
 * The translation column is picked by the current language, and unlisted languages use English.
 * Any lookup failure or missing translation falls back to showing the raw myI18nEnum string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo {

  public class I18nText : MonoBehaviour {
    public string myI18nEnum;

    private Text m_text;

    private void Awake() {
      m_text = GetComponent<Text>();
    }

    private void Start() {
      // Without a Text component, the object is left untouched.
      if (m_text == null) {
        return;
      }
      string tmpText = null;
      try {
        I18n.I18nEnum i18nEnum = HelperFunctions.toEnum<I18n.I18nEnum>(myI18nEnum);
        I18n.I18nItem i18nItem = SingletonBase<TableManager>.instance.i18n.getItemByEnum(i18nEnum);
        switch (SingletonBase<I18nManager>.instance.getLanguage()) {
          case SystemLanguage.English:
            tmpText = i18nItem.english;
            break;
          case SystemLanguage.ChineseSimplified:
            tmpText = i18nItem.chineseSimplified;
            break;
          case SystemLanguage.ChineseTraditional:
            tmpText = i18nItem.chineseTraditional;
            break;
          case SystemLanguage.Italian:
            tmpText = i18nItem.italian;
            break;
          default:
            tmpText = i18nItem.english;
            break;
        }
      }
      catch (Exception) {
        tmpText = null;
      }
      finally {
        // The finally block runs after success and after any exception, so a failed parse or a
        // null entry ends up showing the key itself.
        if (tmpText == null) {
          tmpText = myI18nEnum;
        }
      }
      m_text.text = tmpText;
    }
  }

}
