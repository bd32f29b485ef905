// Stand-in for the Panoply comic-panel asset: a plain step counter for the current panel.
using UnityEngine.SceneManagement;

namespace Opertoon.Panoply
{
    public static class PanoplyCore
    {
        /// <summary>The panel (step) being shown; each loaded scene's comic starts at 0.</summary>
        public static int targetStep;

        static PanoplyCore()
        {
            SceneManager.sceneLoaded += (scene, mode) => targetStep = 0;
        }

        /// <summary>Advances to the next panel.</summary>
        public static void IncrementStep() { targetStep++; }
    }
}
