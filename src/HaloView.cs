/*
 * Draws a padded highlight behind a rectangle, fading it in under a given parent and fading it out
 * back into a shared halo pool. Awake caches its components and starts invisible. Start loads the
 * padding and fade timings from client params and deactivates the object, so fadeIn should follow
 * Start for those values to apply. Both timed and immediate fade-out end in one shared callback
 * that hides the image, moves it to the pool as the last child, deactivates it and then runs the
 * caller's completion action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo {

  public class HaloView : MonoBehaviour {
    private RectTransform m_rectTransform;
    private Image m_image;
    private float m_xPadding;
    private float m_yPadding;
    private float m_fadeInInterval;
    private float m_fadeOutInterval;

    private FadeOutCallback m_fadeOutCallback;

    private void Awake() {
      m_rectTransform = GetComponent<RectTransform>();
      m_image = GetComponent<Image>();

      m_fadeOutCallback = new FadeOutCallback(this);
      setInvisible();
    }

    private void Start() {
      m_xPadding = SingletonBase<TableManager>.instance.getClientParamsItem().haloViewXPadding;
      m_yPadding = SingletonBase<TableManager>.instance.getClientParamsItem().haloViewYPadding;
      m_fadeInInterval = SingletonBase<TableManager>.instance.getClientParamsItem().haloViewFadeInInterval;
      m_fadeOutInterval = SingletonBase<TableManager>.instance.getClientParamsItem().haloViewFadeOutInterval;

      gameObject.SetActive(false);
    }

    public void fadeIn(Transform parent, Rect rect, Action onCompleted = null) {
      gameObject.SetActive(true);
      transform.SetParent(parent);
      // As the first sibling it is drawn beneath the parent's other children.
      transform.SetAsFirstSibling();

      // Padding pushes the top-left corner outward; a rect spanning x 10..60, y 0..80 with padding
      // 4 gives position (6, 84) and size 58 by 88.
      m_rectTransform.localPosition = new Vector2(rect.xMin - m_xPadding, rect.yMax + m_yPadding);
      m_rectTransform.sizeDelta = new Vector2(rect.width + 2.0f * m_xPadding, rect.height + 2.0f * m_yPadding);

      LTDescr fadeInResult = LeanTween.alpha(m_rectTransform, Constants.FADE_IN_ALPHA, m_fadeInInterval);
      if(onCompleted != null) {
        fadeInResult.setOnComplete(onCompleted);
      }
    }

    public void fadeOut(Action onCompleted = null) {
      // Stops any running fade-in so two alpha tweens do not act on the same transform.
      LeanTween.cancel(m_rectTransform);
      m_fadeOutCallback.setOnCompleted(onCompleted);
      // The duration scales with the current alpha, so a half-faded halo fades out in half the
      // interval.
      LTDescr fadeOutResult = LeanTween.alpha(m_rectTransform, Constants.FADE_OUT_ALPHA, m_image.color.a * m_fadeOutInterval);
      fadeOutResult.setOnComplete(m_fadeOutCallback.result);
    }

    public void fadeOutImmediately() {
      LeanTween.cancel(m_rectTransform);

      setInvisible();

      // Clearing the stored action means an immediate fade-out never runs a completion left over
      // from an earlier fadeOut call.
      m_fadeOutCallback.setOnCompleted(null);
      m_fadeOutCallback.result();
    }

    public void setColorForHint() {
      m_image.color = Color.yellow;
    }

    private void setInvisible() {
      HelperFunctions.setInvisible(m_image);
    }

    private class FadeOutCallback {
      private HaloView m_haloView;
      private Action m_onCompleted;
      private Action m_onFadeOutCompleted;

      public FadeOutCallback(HaloView haloView) {
        m_haloView = haloView;
        // A single delegate is created here, so every fade-out completion runs the same
        // pool-return steps.
        m_onFadeOutCompleted = () => onFadeOutCompleted();
      }

      public void setOnCompleted(Action onCompleted) {
        m_onCompleted = onCompleted;
      }

      public Action result {
        get {
          return m_onFadeOutCompleted;
        }
      }

      private void onFadeOutCompleted() {
        m_haloView.setInvisible();

        GameObject haloPool = HelperFunctions.getHaloPoolGameObject();

        m_haloView.transform.SetParent(haloPool.transform);
        m_haloView.transform.SetAsLastSibling();
        m_haloView.gameObject.SetActive(false);

        if(m_onCompleted != null) {
          m_onCompleted();
        }
      }
    }
  }

}
