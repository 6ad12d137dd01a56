/*
 * Bootstraps the game: the first GameManager becomes the static instance, survives scene loads and
 * creates every game singleton as a component on its own GameObject, then turns off multi-touch
 * input.
 */
using GoogleMobileAds.Api;
using MyDataLib;
using MySingleton;
using UnityEngine;

namespace TalsaTo
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager m_instance = null;

        public GameManager()
        {
        }

        public static GameManager getInstance()
        {
            return m_instance;
        }

        void Awake()
        {
            // The first Awake claims the instance, and a later GameManager destroys its own
            // GameObject.
            if (m_instance == null)
            {
                m_instance = this;
            }
            else if (m_instance != this)
            {
                Destroy(gameObject);
            }

            DontDestroyOnLoad(gameObject);

            // TableManager is created first, and later code such as the remote log provider and
            // CardModel's static constructor reads its tables. LogManager is initialized straight
            // away so that its providers are registered before anything else logs.
            SingletonBase<TableManager>.create(gameObject);
            LogManager logManager = SingletonBase<LogManager>.create(gameObject);
            logManager.initialize();
            SingletonBase<Security>.create(gameObject);
            SingletonBase<LocalStorage>.create(gameObject);
            SingletonBase<Utils>.create(gameObject);
            SingletonBase<EventManager>.create(gameObject);
            SingletonBase<I18nManager>.create(gameObject);
            SingletonBase<GameData>.create(gameObject);
            SingletonBase<GameBoardManager>.create(gameObject);
            SingletonBase<TopBottomManager>.create(gameObject);
            SingletonBase<AdManager>.create(gameObject);
            SingletonBase<BannerManager>.create(gameObject);
            SingletonBase<InterstitialManager>.create(gameObject);
            SingletonBase<RewardedVideoManager>.create(gameObject);

            Input.multiTouchEnabled = false; // 禁用多点触控
        }
    }
}
