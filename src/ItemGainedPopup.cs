/*
 * Shows item-gained notifications one at a time by sliding a panel in and back out. ShowInfoPanel
 * queues a name and starts the coroutine only if none is running. The coroutine plays each name,
 * then waits for isRunning to clear before taking the next.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ItemGainedPopup : MonoBehaviour
{
    [SerializeField] private RectTransform panel;
    [SerializeField] private TextMeshProUGUI gainedItem;

    [SerializeField] private Vector3 hidePosition;
    private Vector3 initPosition;
    private Queue<string> popupQueue = new Queue<string>();
    private Coroutine queueChecker;
    private bool isRunning;

    private void Awake()
    {
        // Keeps the panel's starting spot as its shown position before hiding it.
        initPosition = panel.position;
        panel.position = hidePosition;
    }

    public void ShowInfoPanel(string itemName)
    {
        popupQueue.Enqueue(itemName);

        if (queueChecker == null)
        {
            queueChecker = StartCoroutine(CheckQueue());
        }
    }

    private IEnumerator CheckQueue()
    {
        do
        {
            RunNotification(popupQueue.Dequeue());
            do
            {
                yield return null;
            } while (isRunning);
        } while (popupQueue.Count > 0);

        // Clearing the handle lets the next ShowInfoPanel call start a fresh coroutine.
        queueChecker = null;
    }

    public void RunNotification(string itemName)
    {
        isRunning = true;
        gainedItem.text = "Gained " + itemName;

        Debug.Log("Gained " + itemName);
        panel.DOMove(initPosition, 0.5f).OnComplete(() =>
        {
            // One notification lasts about 1.5 seconds: 0.5 in, 0.5 delay, 0.5 out.
            panel.DOMove(hidePosition, 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                isRunning = false;
            });
        });
    }
}
