using Galretix.Framework.Util;
using UnityEngine;
using Xunit;

/// <summary>
/// Singleton: the base of the game's managers.
/// </summary>
public class SingletonTests
{
    public class Manager : Singleton<Manager>
    {
        public bool Ready;

        private void Awake()
        {
            base.Awake();
            Ready = true;
        }
    }

    [Fact]
    public void Instance_IsMadeOnce_KeptOverSceneLoads_AndADuplicateIsDestroyed()
    {
        Engine.Reset();
        Engine.RegisterScene("Blank", () => { });

        Manager first = Manager.Instance;
        Application.LoadLevel("Blank");
        Manager copy = new GameObject("Copy").AddComponent<Manager>();
        Engine.Step();

        Assert.True(first.Ready);
        Assert.Same(first, Manager.Instance);
        Assert.False(first == null);
        Assert.True(copy == null);
        Engine.Reset();
        Assert.NotSame(first, Manager.Instance);
    }
}
