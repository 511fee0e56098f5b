/*
 * Checks the player's start from the loading scene through the menu into the main scene. Each test
 * builds a fresh Session, drives it with text commands and frames, then checks the active scene,
 * the UI texts, the static flags and the save file.
 */
using System.IO;
using Residuum.Scene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Residuum.Tests
{
    /// <summary>The loading screen, the menu and the start of a game.</summary>
    public class StartTests
    {
        [Fact]
        public void LoadingFillsTheRegistryOneStepAFrameThenOpensTheMenu()
        {
            var session = new Session();
            session.Run("frames 1");
            var text = Session.Find<Text>("Loading Text").text;
            // The step count comes from the first text, so "Loading (1/12)" splits to "12)" and
            // trims to 12.
            var steps = int.Parse(text.Split('/')[1].TrimEnd(')'));
            Assert.Equal("Loading (1/" + steps + ")", text);
            Assert.Equal(1f / steps, Session.Find<Image>("Loading Bar").fillAmount, 5);

            // One frame shows step 1, so steps - 2 more frames show steps - 1: with 12 steps, 11
            // frames give "11/12".
            session.Run("frames " + (steps - 2));
            Assert.Equal("Loading (" + (steps - 1) + "/" + steps + ")", Session.Find<Text>("Loading Text").text);
            session.Until("menu");
            Assert.Equal("Water", Residuum.WaterPrefab.name);
            Assert.Empty(TaskQueue.Tasks);
        }

        [Fact]
        public void MenuButtonsWaitForTheArCheck()
        {
            var session = new Session().Until("menu");
            // The AR check is still running on the first menu frames, so this click leaves the
            // menu up.
            session.Run("click New Game");
            Assert.Equal("menu", Engine.ActiveScene);
            Assert.Contains("AR Status: Checking AR Availability", session.Run("texts"));
            // The Session was built without AR, so after three frames the check reports AR as
            // unsupported and the buttons respond.
            session.Run("frames 3");
            Assert.Contains("AR Status: AR Unsupported", session.Run("texts"));
            session.Run("click New Game");
            Assert.Equal("main", Engine.ActiveScene);
        }

        [Fact]
        public void OptionsBackAndTogglesReachTheGame()
        {
            var session = new Session().Until("menu");
            session.Run("frames 3", "click Options");
            Assert.Null(GameObject.Find("New Game"));
            // The toggles set static flags that stay set once the main scene loads.
            session.Run("toggle Debug Mode on", "toggle AR Planes Visible off", "click Back", "click Load Game");
            Assert.True(Residuum.DebugMode);
            Assert.False(Residuum.AugmentedRealityPlanesVisible);
            session.Until("main").Run("frames 2");
            Assert.True(GameObject.Find("Debug Menu").activeSelf);
        }

        [Fact]
        public void ExitEndsThePlayer()
        {
            var session = new Session().Until("menu");
            session.Run("frames 3", "click Exit");
            Assert.True(Engine.Quitting);
        }

        [Fact]
        public void NewGameDeletesTheSaveAndStartsMain()
        {
            var session = new Session().Until("menu");
            // The file is written after the menu is up, so only New Game can remove it.
            File.WriteAllText(Data.SavePath, "old save");
            session.Run("frames 5", "click New Game");
            Assert.False(File.Exists(Data.SavePath));
            session.Until("main").Run("frames 1");
            Assert.Contains("Nodes to Place: 1", session.Run("texts"));
        }
    }
}
