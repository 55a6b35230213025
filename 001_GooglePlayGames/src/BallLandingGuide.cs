/*
 * Keeps one marker object that other code reaches through the static Instance, and lets it be
 * moved to a landing point and shown or hidden; Show with a position moves the marker before
 * activating it.
 */
using UnityEngine;

/// <summary>
/// ボールの落下位置に表示されるガイドマーカーのクラス
/// </summary>
public class BallLandingGuide : MonoBehaviour
{
    [SerializeField] private GameObject marker;
    private bool isEnabled = true;

    /// <summary>
    /// このクラスのインスタンス
    /// </summary>
    public static BallLandingGuide Instance { get; private set; }

    private void Awake()
    {
        // Each Awake overwrites Instance, so the last instance to wake is the one callers reach.
        Instance = this;
    }

    private void Start()
    {
        if (marker != null)
        {
            // The marker starts hidden until a caller shows it.
            Hide();
        }
    }

    /// <summary>
    /// 表示する
    /// </summary>
    public void Show()
    {
        if (!isEnabled)
        {
            return;
        }
        marker.SetActive(true);
    }

    /// <summary>
    /// 指定した位置にマーカーを表示する
    /// </summary>
    /// <param name="position">マーカーの位置</param>
    public void Show(Vector3 position)
    {
        SetPosition(position);
        Show();
    }

    /// <summary>
    /// 非表示にする
    /// </summary>
    public void Hide()
    {
        marker.SetActive(false);
    }

    /// <summary>
    /// 指定した位置にマーカーを設置する
    /// </summary>
    /// <param name="position">マーカーの位置</param>
    public void SetPosition(Vector3 position)
    {
        // Raises the marker 0.01 units on Y, so a landing point at y = 0 puts it at y = 0.01.
        marker.transform.position = position + new Vector3(0, 0.01f, 0);
    }
}
