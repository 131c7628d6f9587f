// Stand-in for Spine's runtime (Spine.Unity): SkeletonAnimation keeps the animation it plays and its speed; nothing is drawn.
using System;
using UnityEngine;

namespace Spine {
  /// <summary>Keeps the name of the skin it wears.</summary>
  public class Skeleton {
    public string skinName { get; private set; }

    public void SetSkin(string skinName) => this.skinName = skinName;
  }
}

namespace Spine.Unity {
  public class SkeletonAnimation : MonoBehaviour {
    public float timeScale = 1;

    /// <summary>The looping animation on the first track.</summary>
    public string AnimationName { get; set; }

    public readonly Skeleton skeleton = new Skeleton();
  }

  /// <summary>Marks a string field as naming one of the skeleton's animations, for the editor.</summary>
  public class SpineAnimationAttribute : Attribute { }
}
