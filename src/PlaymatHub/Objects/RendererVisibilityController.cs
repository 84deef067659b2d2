/*
 * Turns a set of renderers on or off together. Both public methods call ChangeVisibility, which
 * writes the same enabled value to every entry in the renderers array.
 */
namespace Assets.Scripts.PlaymatHub.Objects
{
    using Evdalor.DUCK;
    using UnityEngine;

    public class RendererVisibilityController : MonoBehaviour
    {
        public Renderer[] renderers;

        public void EnableRenderers()
        {
            this.ChangeVisibility(true);
        }

        public void DisableRenderers()
        {
            this.ChangeVisibility(false);
        }

        private void ChangeVisibility(bool value)
        {
            foreach (Renderer objectRenderer in this.renderers) 
            {
                objectRenderer.enabled = value;
            }
        }
    }
}
