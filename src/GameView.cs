/*
 * Routes game-screen events to the screen. On start it shows the banner and caches the main
 * camera. Pause, end and card-collection events each open their dialog at this object's position.
 * A banner event slides the top view and the game board down by the banner's height, converted to
 * world units, then runs the banner's show action once the slide time has passed.
 */
using System;
using UnityEngine;

namespace TalsaTo {

  public class GameView : MonoBehaviourHavingRigisterEvent {
    public TopView myTopView;
    public GameBoardView myGameBoardView;
    public GameSelectDialog myGamePauseDialog;
    public GameSelectDialog myGameEndDialog;
    public CardCollectionDialog myCardCollectionDialog;

    private Camera m_mainCamera;

    protected override void Start() {
      base.Start();
      SingletonBase<BannerManager>.instance.show();
      m_mainCamera = Camera.main;
    }

    protected override void registerEvents() {
      registerEvent<EventShowBanner>(eventShowBanner, Constants.DEFAULT_EVENT_PRIORITY);
      registerEvent<EventShowGamePauseDialog>(eventShowGamePauseDialog, Constants.DEFAULT_EVENT_PRIORITY);
      registerEvent<EventShowGameEndDialog>(eventShowGameEndView, Constants.DEFAULT_EVENT_PRIORITY);
      registerEvent<EventShowCardCollectionDialog>(eventShowCardCollectionView, Constants.DEFAULT_EVENT_PRIORITY);
    }

    private void eventShowBanner(EventShowBanner anEvent) {
      showBanner(anEvent.height, anEvent.show);
    }

    private void eventShowGamePauseDialog(EventShowGamePauseDialog anEvent) {
      myGamePauseDialog.show(transform.position);
    }

    private void eventShowGameEndView(EventShowGameEndDialog anEvent) {
      myGameEndDialog.show(transform.position);
    }

    private void eventShowCardCollectionView(EventShowCardCollectionDialog anEvent) {
      myCardCollectionDialog.show(transform.position);
    }

    /// <summary>
    /// Without a show action, nothing slides and nothing is scheduled.
    /// </summary>
    private void showBanner(float height, Action show) {
      if(show == null) {
        return;
      }
      // Converting screen y 0 and y height to world space gives the slide distance; world y values
      // of -5 and -4 give a 1-unit slide.
      Vector3 screenBottomLeft = m_mainCamera.ScreenToWorldPoint(Vector3.zero);
      Vector3 bannerBottomLeft = m_mainCamera.ScreenToWorldPoint(new Vector3(0.0f, height, 0.0f));
      float showBannerAnimationYDistance = bannerBottomLeft.y - screenBottomLeft.y;
      float showBannerAnimationTime = SingletonBase<TableManager>.instance.getClientParamsItem().showBannerAnimationTime;
      LeanTween.moveY(myTopView.rectTransform.gameObject, myTopView.rectTransform.position.y - showBannerAnimationYDistance, showBannerAnimationTime);
      LeanTween.moveY(myGameBoardView.rectTransform.gameObject, myGameBoardView.rectTransform.position.y - showBannerAnimationYDistance, showBannerAnimationTime);
      // The delay matches the tween duration, so the show action runs as the slide ends.
      LeanTween.delayedCall(showBannerAnimationTime, show);
    }
  }

}
