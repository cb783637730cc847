/*
 * Serializable group of a button's transform, image and animator references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [Serializable]
    internal class ActionButton
    {
        public Transform Transform;
        public Image Image;
        public UIAnimator Animator;
    }
}
