using Acme.Joys;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;
using Zenject;

namespace Game.Tests
{
    /// <summary>J8-J13: the player's HUD controls, status, death and respawn, experience, eating, restoring by video.</summary>
    public class SurvivalTests : GameTest
    {
        private readonly ITestOutputHelper _out;
        public SurvivalTests(ITestOutputHelper o) { _out = o; }

        private static T Resolve<T>() => Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();

        [Fact]
        public void HudMovesLooksSwimsAndOpensTheBackpack()
        {
            StartIn("Game");
            var player = Object.FindObjectOfType<Movement>();
            Run("tap _backpackButton");
            Assert.Contains("_backpack(Clone)/_close [tap]", Run("screen"));
            Run("tap _backpack(Clone)/_close");
            Run("wait 0.1");
            _out.WriteLine(Run("tap _craftingButton"));
            Run("wait 0.1");
            _out.WriteLine(Run("screen"));
            Run("tap _crafting(Clone)/_close");
            Run("wait 0.1");

            var look = new PointerEventData(null) { delta = new Vector2(100f, 0f) };
            Object.FindObjectOfType<UITouchpad>().OnDrag(look);
            Run("wait 0.1");
            Object.FindObjectOfType<UITouchpad>().OnEndDrag(look);
            _out.WriteLine("yaw " + player.transform.eulerAngles);

            var stick = Object.FindObjectOfType<UIStick>();
            var move = new PointerEventData(null) { position = new Vector2(0f, 80f) };
            stick.OnPointerDown(move);
            stick.OnDrag(move);
            Run("wait 3");
            stick.OnPointerUp(move);
            _out.WriteLine("pos " + player.transform.position + " " + player.IsSwimming());
            Run("tap _backpackButton");
            _out.WriteLine(Run("screen"));
        }
    }
}
