/*
 * Plays a construction effect between building stages. SetStage chooses the next stage model,
 * starts the timed animation, plays a random build sound through PlaySFX and, at stage 3,
 * schedules celebration particles and an interactive trigger. Update then runs four phases from
 * animTime: the tarp rises, it holds while the models are swapped, the tarp bounces and its cloud
 * fades, then it lowers and the animation ends. Start must run before SetStage, because it records
 * the tarp's raised and lowered positions.
 */
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Evdalor.DUCK.Utils;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    public class BuildingAnimator : MonoBehaviour
    {
        [SerializeField] private GameObject initialBuildingStage;
        /// <summary>
        /// Stage n shows buildingStages[n - 1], and stage 0 is initialBuildingStage.
        /// </summary>
        [SerializeField] private GameObject[] buildingStages;
        /// <summary>
        /// Once the fading cloud's alpha drops below this, the cloud object is hidden.
        /// </summary>
        [SerializeField] private float minTarpCloudAlpha = 0.05f;
        [SerializeField] private float celebrationParticlesDelay = 4f;
        [SerializeField] private float triggerableDelay = 4f;

        [SerializeField] private GameObject tarp;
        [SerializeField] private float tarpHeight;
        [SerializeField] private float tarpAnimInTime;
        [SerializeField] private float tarpAnimOutTime;
        [SerializeField] private float tarpAnimPauseTime;
        [Range(0.01f, 1f)]
        [SerializeField] private float tarpBounce;
        [SerializeField] private float tarpBounceTime;
        [SerializeField] private GameObject tarpParticlesContainer;
        [SerializeField] private GameObject navMeshObstacle;
        [SerializeField] private GameObject tarpCloud;
        [SerializeField] private AudioClip[] buildingSounds;
        [SerializeField] private ParticleSystem[] celebrationParticles;
        [SerializeField] private TriggerableComponent interactiveToTrigger;
        
        private int stage;
        private bool isAnimating;
        private float animTime;

        private GameObject currentStageGameObject;
        private GameObject nextStageGameObject;
        private Vector3 tarpLowPos, tarpHighPos;
        /// <summary>
        /// 0 before the tarp starts rising, 1 rising, 2 holding, 3 lowering. Comparing it with the
        /// previous value lets each phase run its one-off actions on its first frame only.
        /// </summary>
        private int animationStage;
        private float initialScaleY;
        private Material tarpCloudMaterial;

        void Start()
        {
            Transform tarpBase = tarp.transform;
            // The tarp's scene position is taken as its raised position, and it starts tarpHeight
            // lower.
            tarpHighPos = tarpBase.position;
            Vector3 pos = tarpBase.position;
            pos.y -= tarpHeight;
            tarpBase.position = pos;
            tarpLowPos = tarpBase.position;

            // Recorded before any bounce changes the scale, so BounceTarp always scales from the
            // rest height.
            initialScaleY = tarpBase.localScale.y;

            ResetBuildingAnimator();
        }

        /// <summary>
        /// Shows only the initial model. It leaves stage, isAnimating and the tarp's position and
        /// scale unchanged.
        /// </summary>
        public void ResetBuildingAnimator()
        {
            tarpParticlesContainer.SetActive(false);
            currentStageGameObject = initialBuildingStage;
            animationStage = 0;

            foreach (GameObject buildingStage in buildingStages)
            {
                buildingStage.SetActive(false);   
            }

            initialBuildingStage.SetActive(true);

            // Renderer.material gives this renderer its own material instance, so the alpha fade
            // does not change other objects that share the asset.
            tarpCloudMaterial = tarpCloud.GetComponent<Renderer>().material;
        }

        /// <summary>
        /// Values from 1 to buildingStages.Length are valid, and 0 is ignored. A call during an
        /// animation restarts the timer, and the swap then goes from whichever model is current.
        /// </summary>
        public void SetStage(int newStage)
        {
            if (newStage == 0)
            {
                return;
            }

            stage = newStage;
            nextStageGameObject = buildingStages[stage - 1];
            isAnimating = true;
            animTime = 0f;
            animationStage = 0;

            if (navMeshObstacle)
            {
                navMeshObstacle.SetActive(true);
            }

            if (buildingSounds.Length > 0)
            {
                var sfxObj = new SFXObject
                {
                    Clip = buildingSounds[Random.Range(0, buildingSounds.Length)]
                };
                SoundTriggerEventList.PlaySFX.Dispatch(sfxObj);
            }

            // Stage 3 is the completion stage: only it triggers celebration and the interactive,
            // and only it frees the nav obstacle at the end.
            if(stage == 3)
            {
                Timer.SetTimeout(celebrationParticlesDelay, TriggerParticles);

                if(interactiveToTrigger != null)
                {
                    Timer.SetTimeout(triggerableDelay, () =>
                    {
                        // The trigger is passed null.
                        interactiveToTrigger.OnTrigger(null);
                    });
                }
            }
        }

        void TriggerParticles()
        {
            foreach (var particle in celebrationParticles)
            {
                particle.Play();
            }
        }

        /// <summary>
        /// Phase bounds are cumulative. With in = 1, pause = 2 and out = 1: 0 to 1 s it rises, 1 to
        /// 3 s it holds, 3 to 4 s it lowers, and from 4 s it ends.
        /// </summary>
        void Update()
        {
            if (isAnimating)
            {
                animTime += Time.deltaTime;
                if (animTime < tarpAnimInTime)
                {
                    if (animationStage == 0)
                    {
                        tarpParticlesContainer.SetActive(true);
                        tarpCloud.SetActive(true);
                    }

                    animationStage = 1;
                    LerpTarp(tarpLowPos, tarpHighPos, animTime / tarpAnimInTime);
                }
                else if (animTime < tarpAnimInTime + tarpAnimPauseTime)
                {
                    if (animationStage == 1)
                    {
                        // Snaps to the top, because the last rising frame may stop short of
                        // proportion 1.
                        tarp.transform.position = tarpHighPos;
                        currentStageGameObject.SetActive(false);
                        currentStageGameObject = nextStageGameObject;
                        currentStageGameObject.SetActive(true);
                    }

                    animationStage = 2;

                    // The bounce runs only for the first tarpBounceTime of the hold, so a bounce
                    // longer than the pause is cut off.
                    if (animTime < tarpAnimInTime + tarpBounceTime)
                    {
                        BounceTarp();
                    }
                }
                else if (animTime < tarpAnimInTime + tarpAnimPauseTime + tarpAnimOutTime)
                {
                    if (animationStage == 2)
                    {
                        tarpParticlesContainer.SetActive(false);   
                    }

                    // Time into the lowering phase, so the lerp runs from 0 to 1 over
                    // tarpAnimOutTime.
                    float updatedTime = animTime - (tarpAnimInTime + tarpAnimPauseTime);
                    animationStage = 3;
                    LerpTarp(tarpHighPos, tarpLowPos, updatedTime / tarpAnimOutTime);
                }
                else
                {
                    // Earlier stages leave the obstacle active after their animation.
                    if (navMeshObstacle && stage == 3)
                    {
                        navMeshObstacle.SetActive(false);   
                    }
                    tarp.transform.position = tarpLowPos;
                    isAnimating = false;
                }

                if (animationStage == 2)
                {
                    var c = tarpCloudMaterial.color;
                    // Fades from 1 at the start of the hold to 0 at its end. With a 2 s pause, 1 s
                    // in gives 0.5. The colour is still written on frames after the cloud is
                    // hidden.
                    float cloudAlpha = (1f - (animTime - tarpAnimInTime) / tarpAnimPauseTime);
                    if(cloudAlpha < minTarpCloudAlpha)
                    {
                        tarpCloud.SetActive(false);
                    }
                    var newColour = new Color(c.r, c.g, c.b, cloudAlpha);
                    tarpCloudMaterial.color = newColour;
                }
            }
        }
        private void LerpTarp(Vector3 current, Vector3 target, float proportion)
        {
            var newPos = Vector3.Lerp(current, target, proportion);
            tarp.transform.position = newPos;
        }

        private void BounceTarp()
        {
            // Amplitude tarpBounce decays linearly to 0 over tarpBounceTime and oscillates with
            // sin(10 × time). With tarpBounce 0.2, halfway through it swings between -0.1 and
            // +0.1.
            float offset = tarpBounce * (1f - (animTime - tarpAnimInTime) / tarpBounceTime) * Mathf.Sin(Time.time * 10f);
            // The tarpHeight terms cancel, so this is initialScaleY × (1 - offset).
            float yScale = initialScaleY * (1f - ((offset * tarpHeight) / tarpHeight));
            float yPos = (tarpHeight - tarpHeight * yScale) / 2f;

            Vector3 newScale = tarp.transform.localScale;
            newScale.y = yScale;
            tarp.transform.localScale = newScale;

            Vector3 newLocalPos = tarp.transform.localPosition;
            newLocalPos.y = yPos;
        }
    }
}
