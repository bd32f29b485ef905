// Stand-in for the Panoply comic-panel asset: a plain step counter for the current panel.
namespace Opertoon.Panoply
{
    public static class PanoplyCore
    {
        /// <summary>The panel (step) being shown; starts at 0.</summary>
        public static int targetStep;

        /// <summary>Advances to the next panel.</summary>
        public static void IncrementStep() { targetStep++; }
    }
}
