using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class CursorManager : SerializedMonoBehaviour
{
    public static CursorManager Instance;

    [SerializeField] private Dictionary<CursorType, Texture2D> cursors;

    [SerializeField] private Vector2 offset;

    [SerializeField] private int targetWidth = 64;
    [SerializeField] private int targetHeight = 64;
    [SerializeField] private float delay;
    private WaitForSeconds waitForSeconds;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;

        Dictionary<CursorType, Texture2D> resizedCursors = new Dictionary<CursorType, Texture2D>();
        foreach (var kvp in cursors)
        {
            Texture2D resized = ResizeTexture(kvp.Value, targetWidth, targetHeight);
            resizedCursors.Add(kvp.Key, resized);
        }

        waitForSeconds = new WaitForSeconds(delay);

        cursors = resizedCursors;
        ChangeCursor(CursorType.Normal);
    }

    private Texture2D ResizeTexture(Texture2D source, int width, int height)
    {
        RenderTexture rt = RenderTexture.GetTemporary(width, height);
        RenderTexture.active = rt;

        // Blit source into RT, which resizes the texture
        Graphics.Blit(source, rt);

        // Create new Texture2D to hold resized result
        Texture2D resized = new Texture2D(width, height, source.format, false);
        resized.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        resized.Apply();

        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);

        return resized;
    }

    private CursorType currentType;

    private bool isBusy;
    private Coroutine delayedChange;

    public void ChangeCursor(CursorType type, bool withDelay = false)
    {
        if (isBusy && withDelay)
            return;

        if (withDelay)
        {
            isBusy = true;
            delayedChange = StartCoroutine(ActionWithDelay(() => Change(type)));
            return;
        }

        // An immediate change wins over a delayed one still pending.
        if (isBusy)
            StopCoroutine(delayedChange);
        isBusy = false;
        Change(type);
    }

    private void Change(CursorType type)
    {
        if (cursors != null && cursors.TryGetValue(type, out var texture))
        {
            Debug.Log($"Changed cursor to {type} type");
            currentType = type;
            UnityEngine.Cursor.SetCursor(texture, offset, CursorMode.ForceSoftware);
        }
    }

    IEnumerator ActionWithDelay(System.Action action)
    {
        yield return waitForSeconds;
        action?.Invoke();
        isBusy = false;
    }

#if UNITY_EDITOR
    [ContextMenu("update current")]
    private void UpdateCurrent()
    {
        ChangeCursor(currentType);
    }
#endif
}
