/*
 * Starts a Timer when the scene starts, and once splashScreenLifetime seconds have passed it loads
 * the scene named in sceneToLoadName. The fade animation is played only through StartFade.
 */
using Evdalor.DUCK.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    public class SplashScreenController : MonoBehaviour
    {
        [SerializeField] private float splashScreenLifetime;
        [SerializeField] private string sceneToLoadName;
        [SerializeField] private Animation fadeAnim;

        void Start()
        {
            Timer.SetTimeout(splashScreenLifetime, LoadNamedScene);
        }

        private void StartFade()
        {
            fadeAnim.Play();
        }

        private void LoadNamedScene()
        {
            SceneManager.LoadScene(sceneToLoadName);
        }
    }
}
