/*
 * Holds the shared event priority levels, scene tag names, the hint suffix and the alpha targets
 * for fading in and out.
 */
using UnityEngine;

namespace TalsaTo
{
    public class Constants
    {
        public const int FIRST_EVENT_PRIORITY = 1;
        public const int SECOND_EVENT_PRIORITY = 2;
        public const int THIRD_EVENT_PRIORITY = 3;
        public const int FOURTH_EVENT_PRIORITY = 4;

        public const int FIFTH_EVENT_PRIORITY = 5;
                
        /// <summary>
        /// Same value as THIRD_EVENT_PRIORITY, which puts default events in the middle of the five
        /// levels.
        /// </summary>
        public const int DEFAULT_EVENT_PRIORITY = 3;
        
        public const string TAG_GAME_BOARD = "GameBoard";
        public const string TAG_CARD_POOL = "CardPool";
        public const string TAG_HALO_POOL = "HaloPool";
        
        /// <summary>
        /// Suffix added to names that refer to hint objects.
        /// </summary>
        public const string POSTFIX_OF_HINT = "_hint";
        
        public const float FADE_IN_ALPHA = 1f;
        public const float FADE_OUT_ALPHA = 0f;
        
    }
}

namespace MySingleton { }
namespace MyDataLib { }
namespace MyContainerLib { }
