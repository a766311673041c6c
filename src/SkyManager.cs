/*
 * Runs the fall: it accelerates a shared speed, scrolls the background and spawns clouds and
 * shooting stars. The static GlobalVariables hold the speed and the fall flag, which
 * PlayerControllerScript and StarScript also read. PlayerControllerScript sets fallStarted true in
 * StartGame; until then only shooting stars spawn. Once the background reaches y 55, End calls the
 * player's EndGame, which clears the flag so the fall logic stops. Start looks up the objects
 * named Player, Tino, Face and Background, so they must exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkyManager : MonoBehaviour
{
    public static class GlobalVariables
    {
        public static float currentSpeed;
        public static bool fallStarted;
    }
    [Header("Speed variables")]
    public float initialSpeed;
    public float multiplier;
    public float maxSpeed;

    Animator characterAnimator, frogAnimator;

    [Header("Prefabs")]
    public List<GameObject> cloudPrefabs;
    public GameObject shootingStarPrefab;

    private Transform background;

    private FaceController face;
    
    private Text debugText;

    private bool movingClouds = false;

    private PlayerControllerScript playerController;
    public GameObject cloud1;
    public GameObject cloud2;

    public MusicManager _mManager;
    // Start is called before the first frame update
    void Start()
    {
        // Seeds Unity's random generator from the clock ticks, truncated to int.
        Random.InitState((int)System.DateTime.Now.Ticks);
        characterAnimator = GameObject.Find("Player").GetComponent<Animator>();
        playerController = GameObject.Find("Player").GetComponent<PlayerControllerScript>();
        frogAnimator = GameObject.Find("Tino").GetComponent<Animator>();
        face = GameObject.Find("Face").GetComponent<FaceController>();
        background = GameObject.Find("Background").GetComponent<Transform>();

        GlobalVariables.currentSpeed = initialSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalVariables.fallStarted)
        {
            if (GlobalVariables.currentSpeed < maxSpeed)
            {
                // Growth is per frame and geometric, and the last step can overshoot maxSpeed.
                // Example: start 1, multiplier 1.01, max 3 passes 3 after about 111 frames.
                GlobalVariables.currentSpeed *= multiplier;
            }
            // The background moves up by 0.01 times the speed each frame.
            background.Translate(0, 0.01f * GlobalVariables.currentSpeed, 0);

            if (background.transform.position.y >= 55)
            {
                Debug.Log("End");
                End();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                SlowDown();
            }

            if (Input.GetKeyDown(KeyCode.B) )
            {
                Hit();
            }

            // Clouds spawn about 1 frame in 10000, when the roll is 9999.
            if(Random.Range(0,10000) > 9998)
            {
                InstantiateCloud();
            }
        }

        // Only a roll of 999 passes, so about 1 frame in 1000, even before the fall starts or
        // after it ends.
        if (Random.Range(0, 1000) > 998 )
        {
            InstantiateShootingStar();
        }
    }

    public void SlowDown()
    {
        float newSpeed = GlobalVariables.currentSpeed - 0.6f;
        // The speed drops by 0.6 but never below initialSpeed. Example: initial 1 and current 1.4
        // give 0.8, which is clamped to 1.
        if(newSpeed < initialSpeed)
        {
            GlobalVariables.currentSpeed = initialSpeed;
        }else
        {
            GlobalVariables.currentSpeed = newSpeed;
        }
        playerController.SlowDown();
        characterAnimator.SetTrigger("Levitate");
    }
    public void InstantiateCloud()
    {
        // The integer upper bound is exclusive, so any index in the list can be picked.
        int randomInt = Random.Range(0, cloudPrefabs.Count);
        GameObject newObject = Instantiate(cloudPrefabs[randomInt]);
        float randomScale = Random.Range(.5f, 3f);
        newObject.transform.localScale *= randomScale;

        float randomX = Random.Range(-8f, 8f);
        float randomY = Random.Range(-25f, -15f);

        float randomZ = -0.5f;

        // Clouds scaled above 1.5 get z 0, the rest get -0.5. They spawn below the view, between y
        // -25 and -15.
        if(randomScale > 1.5f)
        {
            randomZ = 0f;
        }

        newObject.transform.position = new Vector3(randomX, randomY, randomZ);
    }


    private void InstantiateShootingStar()
    {
        float randomX = Random.Range(-8f, 8f);
        // Stars spawn above the view, and ShootingStarScript destroys them once they fall to y
        // -10.
        float randomY = Random.Range(5f, 10f);

        GameObject newObject = Instantiate(shootingStarPrefab);
        newObject.transform.position = new Vector3(randomX, randomY, 0);
    }

    public void StartFall()
    {
        Debug.Log("Start Fall");
        frogAnimator.SetTrigger("Start");
        characterAnimator.SetTrigger("Fall");
        movingClouds = true;
        _mManager.playInhaleSound();
        _mManager.ChangeTrack(1);
    }


    public void Hit()
    {
        _mManager.playCollisionSound();
        // Unlike SlowDown, a hit resets the speed all the way to initialSpeed, and it still starts
        // the player's bounce.
        GlobalVariables.currentSpeed = initialSpeed;
        characterAnimator.SetTrigger("Hit");
        face.Hit();
        playerController.SlowDown();
    }

    public void End()
    {
        _mManager.ChangeTrack(0);
        playerController.EndGame();
    }
}
