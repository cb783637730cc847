/*
 * A pickup coin that spins, can drift with a slowing velocity, and despawns after lingering off
 * screen. A Player-tagged collider touching it awards money once, raises the coin task event and
 * plays a sound. Auto-collect, started by AutoCollect or by a magnet powerup within 20 units,
 * pulls it to the active human after an optional delay.
 */
using UnityEngine;
using Game;

public class CoinHandler : MonoBehaviour
{
    [SerializeField]
    private Renderer coinRenderer;
    [SerializeField]
    private Transform display;

    private Vector3 velocity;
    private bool haveVelocity = false;
    private bool autoCollect = false;
    private bool canAdd = true;
    private bool canExpired = true;

    private float collectTimer;
    private float collectDistance;
    private float validDuration = 12f;

    void OnTriggerEnter(Collider collider)
    {
        if (canAdd)
        {
            if (collider.gameObject.tag == "Player")
            {
                // Cleared before anything else so a second trigger in the same frame, before
                // Destroy takes effect, cannot award the coin twice.
                this.canAdd = false;
                GameTaskManager.Instance.CustomEventTrigger(TaskEvent.CollectCoin);
                GameManager.instance.addMoney();
                GameManager.instance.playSfx2D(AudioManager.instance.coin);
                Destroy(gameObject);
            }
        }
            
    }

    public void flagExpired(bool canExpiredState)
    {
        this.canExpired = canExpiredState;
    }

    public void addVelocity(Vector3 v)
    {
        velocity = v;
        haveVelocity = true;
    }

    public void AutoCollect(float delay)
    {
        autoCollect = true;
        collectTimer = delay;
    }
    
    void Update()
    {
        if (canExpired && GameManager.instance.ingame && !autoCollect)
        {
            // While visible the timer is held at 5 seconds; the first countdown starts from 12, so
            // a coin never seen lasts 12 seconds, and one seen lasts 5 after leaving view.
            if (coinRenderer.isVisible)
            {
                validDuration = 5f;
            }
            else if (validDuration > 0f)
            {
                validDuration -= Time.deltaTime;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }

        display.Rotate(Vector3.up * 180f * Time.deltaTime);

        if (haveVelocity)
        {
            transform.Translate(velocity * Time.deltaTime);
            // Speed drops by 16 units per second, so a push of 8 stops after half a second.
            velocity = Vector3.MoveTowards(velocity, Vector3.zero, Time.deltaTime * 16f);
        }

        if (!autoCollect && HumanBase.activeHuman != null && HumanBase.activeHuman.currentPowerup != null && HumanBase.activeHuman.currentPowerup.Type == PowerupsType.Magnet)
        {
            if (Vector3.Distance(transform.position, HumanBase.activeHuman.transform.position) < 20f)
            {
                autoCollect = true;
            }
        }
        if (autoCollect && GameManager.instance.ingame)
        {
            if (collectTimer <= 0)
            {
                // collectDistance is the lerp fraction and grows by 2 per second, so after half a
                // second of pulling it reaches 1 and the coin sits on the human.
                collectDistance += Time.deltaTime * 2f;
                transform.position = Vector3.Lerp(transform.position, HumanBase.activeHuman.transform.position, collectDistance);
            }
            else
            {
                collectTimer -= Time.deltaTime;
            }
        }
    }
}
