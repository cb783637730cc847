/*
 * A firework that waits until the active human comes close, then launches with a random tint,
 * flies forward for a random lifetime and bursts into a spark effect. The burst plays a sound and
 * shakes the camera. Coming within range also raises a trigger event for the active task. A
 * slightly wider range can show a one-time tutorial prompt when the active task asks for
 * fireworks.
 */
using Data;
using Game;
using Helpers;
using UnityEngine;

namespace Map
{
	internal class FireworkHandler : MonoBehaviour
	{
		private bool launched;

		private float life;

		[SerializeField]
		private ParticleSystem tailParticle;

		[SerializeField]
		private Gradient colour;

		private Color activeColor;

		[SerializeField]
		private string tutorialLocaleID;

		private bool isAlive = true;

		private void Start()
		{
			tailParticle.gameObject.SetActive(value: false);
			base.transform.LookAt(base.transform.position + Vector3.up + Random.insideUnitSphere * 0.5f);
			// Aims roughly upward, tilted by a random offset of up to 0.5 units, and flies for 0.8
			// to 1.5 seconds once launched.
			life = Random.Range(0.8f, 1.5f);
		}

		private void Update()
		{
			if (launched)
			{
				if (life < 0f)
				{
					// isAlive makes sure the spark, sound and shake are produced only once.
					if (isAlive)
					{
						ParticleSystem spark = Object.Instantiate(GameManager.instance.sourceFireworkSpark);
						spark.startColor = activeColor;
						spark.subEmitters.death0.startColor = activeColor;
						spark.transform.position = base.transform.position;
						spark.transform.SetParent(GameManager.instance.temp);
						AudioManager.instance.playSfx2D(AudioManager.instance.fireworkExploded, GameManager.instance.temp);
						GameCamera.instance.shakeCam();
						Object.Destroy(base.gameObject);
						isAlive = false;
					}
				}
				else
				{
					life -= Time.deltaTime;
					// Moves 15 units per second along the direction picked in Start.
					base.transform.Translate(Vector3.forward * 15f * Time.deltaTime);
				}
			}
			else
			{
				if (HumanBase.activeHuman == null || !GameManager.instance.ingame)
				{
					return;
				}
				Vector3 diff = base.transform.position - HumanBase.activeHuman.transform.position;
				// A squared distance below 40 means within about 6.3 units. The tutorial check
				// below uses 100, which means within 10 units.
				if (diff.sqrMagnitude < 40f)
				{
					activeColor = colour.Evaluate(Random.value);
					tailParticle.startColor = activeColor;
					tailParticle.gameObject.SetActive(value: true);
					AudioManager.instance.playSfx2D(AudioManager.instance.fireworkActivated, base.transform);
					GameTaskManager.Instance.CustomEventTrigger(TaskEvent.Trigger, SpawnItem.Firework);
					launched = true;
				}
				else if (GameData.ActivateFireworkTaskTutorial && diff.sqrMagnitude < 100f && GameManager.instance.ingame && HumanBase.activeHuman != null && !GameSettings.disableTask && GameTaskManager.Instance.activeTask && GameTaskManager.Instance.activeTask.taskType == TaskEvent.Trigger && GameTaskManager.Instance.ActiveSpawnItem() == SpawnItem.Firework)
				{
					// The flag is cleared so the prompt is shown only once.
					Main.instance.controlScreen.InitTaskTutorialPrompt(tutorialLocaleID, new TaskTutorialData { PositionEnd = base.transform.position });
					GameData.ActivateFireworkTaskTutorial = false;
				}
			}
		}
	}
}
