/*
 * Resizes a rect to its sprite's aspect ratio, scaled to fit inside the image's current panel. It
 * centres the anchors and shifts the rect down by deltaY scaled sprite heights.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo {

  public class PanelSizeAdjuster : MonoBehaviour {
    private const float ANCHOR_POINT_VALUE = 0.5f;

    private float m_deltaY;
    private Image m_image;
    private RectTransform m_rectTransform;

    public float deltaY {
      get {
        return m_deltaY;
      }
      set {
        m_deltaY = value;
      }
    }

    private void Awake() {
      m_image = GetComponent<Image>();
      m_rectTransform = GetComponent<RectTransform>();

      // Awake runs while deltaY is still zero, so a later change to deltaY, the image or the rect
      // needs another adjustSize call.
      adjustSize();
    }

    public void setImage(Image image) {
      m_image = image;
    }

    public void setRectTransform(RectTransform rectTransform) {
      m_rectTransform = rectTransform;
    }

    public void adjustSize() {
      Rect panelRect = m_image.rectTransform.rect;
      Rect imageRect = m_image.sprite.rect;

      // The smaller scale factor keeps the sprite inside the panel; a 200 by 100 panel with a 50
      // by 50 sprite gives ratio 2 and a size of 100 by 100.
      float ratio = Mathf.Min(panelRect.width / imageRect.width, panelRect.height / imageRect.height);

      // In that example, deltaY 0.5 moves the rect down by 0.5 × 50 × 2 = 50 units.
      m_rectTransform.localPosition = new Vector2(0.0f, -m_deltaY * imageRect.height * ratio);
      m_rectTransform.sizeDelta = new Vector2(imageRect.width * ratio, imageRect.height * ratio);
      m_rectTransform.anchorMin = new Vector2(ANCHOR_POINT_VALUE, ANCHOR_POINT_VALUE);
      m_rectTransform.anchorMax = new Vector2(ANCHOR_POINT_VALUE, ANCHOR_POINT_VALUE);

      return;
    }
  }

}
