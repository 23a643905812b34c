// Stand-in for Spine's runtime (Spine.Unity.SkeletonGraphic and Spine.AnimationState): no skeleton is
// drawn; the animation set on each track is kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        /// <summary>The animation name set on each track.</summary>
        public readonly Dictionary<int, string> current = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current[trackIndex] = animationName;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        [NonSerialized] Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState();
                }
                return state;
            }
        }
    }
}
