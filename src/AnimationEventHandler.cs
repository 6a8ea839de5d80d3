using System;
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour
{
    [SerializeField] private Animator animator;

    private Action onAnimationEnd;

    public void Init(Action callback)
    {
        onAnimationEnd = callback;
    }

    public void Play(string state)
    {
        animator.Play(state);
    }

    private void OnAnimationEnd()
    {
        // One call per Init, so a later clip played without Init does not repeat an old callback.
        Action callback = onAnimationEnd;
        onAnimationEnd = null;
        callback?.Invoke();
    }
}
