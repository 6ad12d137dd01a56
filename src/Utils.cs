/*
 * Singleton holding the card pool, the Android platform entry from TableManager, and one
 * System.Random. Awake builds the card pool and its view pool, so TableManager must be set up
 * first.
 */
using System;

namespace TalsaTo
{
    public class Utils : SingletonBase<Utils>
    {
        private CardPool m_cardPool;
        private Platform.PlatformItem m_platform;
        private Random m_random = new Random();
        
        public Utils()
        {
        }
        
        public CardPool cardPool
        {
            get
            {
                return m_cardPool;
            }
        }

        public Platform.PlatformItem platform
        {
            get
            {
                return m_platform;
            }
        }
        
		public int getNextRandom(int maxValue)
		{
	        // Returns a value from 0 through maxValue - 1; a maxValue of 0 returns 0, and a
	        // negative maxValue throws.
	        return m_random.Next(maxValue);
		}

        protected override void Awake()
        {
            base.Awake();
            m_cardPool = new CardPool();
            m_cardPool.initializeViewPool();
            m_platform =
                TableManager.instance.platform.getItemByEnum(Platform.PlatformEnum.android);
        }

        private void Start()
        {
        }
    }
}
