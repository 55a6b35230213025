using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the match shows around the play: the how-to-play pages and the shared result picture.
/// </summary>
public class PresentationTests
{
    /// <summary>Loads a scene of one object with a T, its references filled as a scene file would.</summary>
    private static T Load<T>() where T : Component
    {
        T made = null;
        Engine.RegisterScene(typeof(T).Name, () => made = new GameObject(typeof(T).Name).AddComponent<T>());
        Application.LoadLevel(typeof(T).Name);
        return made;
    }

    private static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void TutorialPagesTurnInTheDataOrder_WhilePaused_AndReopenOnTheFirst()
    {
        Engine.Reset();
        StaticTutorialPage page = Load<StaticTutorialPage>();
        page.Init();
        Time.timeScale = 0f;
        bool dismissed = false;
        page.Show(() => dismissed = true);
        Text title = Find<Text>("titleLabel");
        Text counter = Find<Text>("pageLabel");

        Assert.Equal("Serve", title.text);
        Assert.Equal("01/04", counter.text);
        page.OnTapNext();
        page.OnTapNext();
        Assert.Equal("Pass and spike", title.text);
        Assert.Equal("The weak button passes the ball to a team mate, the strong button kicks it over the net.\nKick a high pass at its top for a roll spike.", Find<Text>("descriptionLabel").text);
        page.OnTapNext();
        page.OnTapNext();
        Assert.Equal("Rules", title.text);
        Assert.Equal("04/04", counter.text);
        page.OnTapPrevious();
        Assert.Equal("Pass and spike", title.text);
        Assert.Equal("Attack", Find<Image>("picture").sprite.name);

        page.OnTapClose();
        Assert.True(dismissed);
        Assert.False(page.gameObject.activeSelf);
        page.Show();
        Assert.Equal("Serve", title.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShareWritesTheResultPictureAndTheCaption()
    {
        Engine.Reset();
        string folder = Path.Combine(AppContext.BaseDirectory, "Shared");
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        ResultBoard board = null;
        Engine.RegisterScene("ShareTest", () =>
        {
            board = new GameObject("ResultBoard").AddComponent<ResultBoard>();
            new GameObject("ShareButton", typeof(RectTransform)).AddComponent<FBShareButton>();
        });
        Application.LoadLevel("ShareTest");
        board.Init();
        board.Show(true);
        board.SetInteractable(true);
        Engine.Step();

        board.OnTapFBShare();
        Assert.False(Directory.Exists(folder));
        board.OnTapFBSharePreview();
        Array.ForEach(UnityEngine.Object.FindObjectsOfType<InputField>(), field => field.text = "Won 2-0!");
        board.OnTapFBShare();

        Assert.Equal("Won 2-0!", File.ReadAllText(Path.Combine(folder, "Screenshot.txt")));
        byte[] picture = File.ReadAllBytes(Path.Combine(folder, "Screenshot.bmp"));
        Assert.Equal(1024, BitConverter.ToInt32(picture, 18));
        Assert.Equal(576, BitConverter.ToInt32(picture, 22));
        Assert.Equal(54 + 1024 * 3 * 576, picture.Length);
        Assert.Empty(Engine.Exceptions);
    }
}
