/*
 * Singleton for rewarded video with no members of its own.
 */
using UnityEngine;

namespace TalsaTo
{
public class RewardedVideoManager : SingletonBase<RewardedVideoManager>
{
}
}
