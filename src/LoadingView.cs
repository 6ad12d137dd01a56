/*
 * Fills a slider from zero to myTotalLoadingTime using frame time, then destroys its object on the
 * following frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalsaTo {

  public class LoadingView : MonoBehaviour {
    public float myTotalLoadingTime = 6.0f;
    public Slider myProgress;
    private float m_currentLoadintTime;
    private bool m_shouldDestroy = false;

    private void Start () {
      m_currentLoadintTime = 0.0f;
      myProgress.maxValue = myTotalLoadingTime;
    }
	
    private void Update () {
      // The destroy happens one frame after the end is reached, so the slider shows its full value
      // for one frame first.
      if (m_shouldDestroy) {
        Destroy(gameObject);
      }
      m_currentLoadintTime += Time.deltaTime;
      if (m_currentLoadintTime >= myTotalLoadingTime) {
        m_currentLoadintTime = myTotalLoadingTime;
        m_shouldDestroy = true;
      }
      myProgress.value = m_currentLoadintTime;
    }
  }

}
