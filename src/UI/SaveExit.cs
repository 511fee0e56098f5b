/*
 * Saves the interaction's nodes through Data.Save, then loads the Menu scene.
 */
using Residuum.Interaction;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Residuum.UI
{
    public class SaveExit : MonoBehaviour
    {
        public Interaction.Interaction interaction;
        public void SaveAndExit()
        {
            Data.Save(interaction.nodes);
            SceneManager.LoadScene("Menu");
        }
    }
}
