/*
 * Each time bubbleGrowth raises its grown event, fakeBubble is moved to startPosition and shown.
 * It is then tweened with DOTween straight up by distanceToFlew over animDuration and hidden again
 * when the tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class BubbleAnimation : MonoBehaviour
{
    [SerializeField] private BubbleGrowth bubbleGrowth;
    [SerializeField] private Transform fakeBubble;
    [SerializeField] private Transform startPosition;
    [SerializeField] private float distanceToFlew;
    [SerializeField] private float animDuration;

    private void Start()
    {
        fakeBubble.gameObject.SetActive(false);
        
        // Subscribed in Start, so growth events raised before Start are missed.
        bubbleGrowth.OnBubbleGrowedEvent += PlayAnimation;
        
    }

    public void PlayAnimation()
    {
        fakeBubble.position = startPosition.position;
        fakeBubble.gameObject.SetActive(true);
        fakeBubble.DOMove(startPosition.position + Vector3.up * distanceToFlew, animDuration).OnComplete(OnAnimationEnd);
    }

    private void OnAnimationEnd()
    {
        fakeBubble.gameObject.SetActive(false);
    }
}
