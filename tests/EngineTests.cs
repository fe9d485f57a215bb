using Ixralin;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EngineTests : EngineTest
    {
        [Fact]
        public void TimerCoroutineWaitsScaledTime()
        {
            var owner = new GameObject("owner").AddComponent<UnityEventInvoker>();
            var timer = new Timer();
            timer.Start(owner, 1f);
            Run(0.5f);
            Assert.True(timer.Running);
            Time.timeScale = 0.5f;
            Run(0.9f);
            Assert.True(timer.Running);
            Run(0.2f);
            Assert.False(timer.Running);
            Assert.False(timer.Cancelled);
        }

        [Fact]
        public void TimerStopsWithItsGameObject()
        {
            var owner = new GameObject("owner").AddComponent<UnityEventInvoker>();
            var timer = new Timer();
            timer.Start(owner, 0.1f);
            owner.gameObject.SetActive(false);
            Run(0.5f);
            Assert.True(timer.Running);
        }

        [Fact]
        public void PlayerPrefWrapperKeepsTheSlotAcrossRuns()
        {
            int slot = 0;
            new PlayerPrefWrapper.LastSaveSlot().Set(3, ref slot);
            Engine.Reset();
            Assert.Equal(3, new PlayerPrefWrapper.LastSaveSlot().Get(-1));
            Assert.False(new PlayerPrefWrapper.CurrentScene().IsDefined());
        }

        [Fact]
        public void DestroyedObjectEqualsNullAfterTheFrame()
        {
            var go = new GameObject("doomed");
            var invoker = go.AddComponent<UnityEventInvoker>();
            Object.Destroy(go);
            Assert.False(invoker == null);
            Engine.Frame(0.02f);
            Assert.True(invoker == null);
            Assert.True(go == null);
        }
    }
}
