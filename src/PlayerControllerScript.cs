/*
 * Moves the player sprite during the fall and ends the run by fading it out while it drifts toward
 * the bed. Each frame Update first handles the end-of-game fade, then the bounce started by
 * SlowDown, then the one-time falling animation, then left/right input. SkyManager calls
 * StartGame, SlowDown and EndGame. StartGame enables input. EndGame switches Update into fade mode
 * and clears the shared fall flag. Horizontal speed comes from the static
 * SkyManager.GlobalVariables.currentSpeed, so steering speeds up as the fall accelerates.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerControllerScript : MonoBehaviour
{
    public float playerSpeed;
    public GameObject trailPrefab;
    private List<Transform> trailSpawner;
    private Animator myAnimator;
    private bool animated;

    /// <summary>
    /// Stays false until StartGame, so arrow and A/D input do nothing before the fall begins.
    /// </summary>
    private bool _gameStarted;
    
    /// <summary>
    /// Flipped by ChangeDirection together with a 180 degree turn; it picks which movement factor
    /// each key uses.
    /// </summary>
    private bool directionL = true;

    /// <summary>
    /// Set by SlowDown: newHeight is the bounce peak, originalHeight is where the bounce settles,
    /// and originalZ keeps depth fixed.
    /// </summary>
    private float newHeight, originalHeight, originalZ;
    private bool hit, goDown;

    private bool endGame;
    private Transform bedPosition;

    private SpriteRenderer frogRenderer;
    private SpriteRenderer playerRenderer;

    private bool deadFrog;
    // Start is called before the first frame update
    void Start()
    {
        myAnimator = transform.GetComponent<Animator>();

        // Unity's GetComponentsInChildren also returns this object's own transform.
        var children = transform.GetComponentsInChildren<Transform>();
        frogRenderer = transform.GetComponentInChildren<SpriteRenderer>();
        playerRenderer = transform.GetComponent<SpriteRenderer>();
        trailSpawner = new List<Transform>();

        bedPosition = GameObject.Find("bedPosition").GetComponent<Transform>();
        foreach(var child in children)
        {
            trailSpawner.Add(child);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (endGame)
        {
            Color c1 = playerRenderer.color;
            // Alpha drops by a fixed amount per frame, so from 1 it reaches 0.2 after about 134
            // frames.
            c1.a -= 0.006f;
            if(c1.a <= 0.2f && !deadFrog)
            {
                // deadFrog makes the "Tino" lookup and deactivation run only once.
                deadFrog = true;

                GameObject.Find("Tino").SetActive(false);
            }
            playerRenderer.color = c1;

            // Lerp with t = deltaTime closes a fraction of the remaining gap each frame, so the
            // player eases toward the bed.
            transform.position = Vector3.Lerp(transform.position, bedPosition.position, 1* Time.deltaTime);
            // Returning here stops the bounce, the fall animation and input once the game has
            // ended.
            return;
        }

        if (hit)
        {
            
            Vector3 pos = transform.position;
            pos.y = newHeight;
            pos.z = originalZ;

            transform.position = Vector3.Lerp(transform.position, pos, 5*Time.deltaTime);
            // Lerp never lands exactly on the target, so a 0.01 margin ends the rise. Example:
            // SlowDown at y=0 rises until y reaches 1.49, then falls until it is at or below
            // -0.49.
            if (transform.position.y >= pos.y - 0.01f)
            {
                Debug.Log("Go down");
                goDown = true;
                hit = false;
            }
        }
        else if(goDown)
        {
            Vector3 pos = transform.position;
            pos.y = originalHeight;
            pos.z = originalZ;

            transform.position = Vector3.Lerp(transform.position, pos, 5 * Time.deltaTime);
            if(transform.position.y <= originalHeight+0.01f)
            {
                goDown = false;
            }
        }


        // The animated flag makes "Fallin" fire only the first time y goes below -1.3.
        if ( transform.position.y < -1.3 && !animated)
        {
            animated = true;
            myAnimator.SetTrigger("Fallin");
        }

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) )
        {
            // The bound is checked before moving, so one step can carry x slightly past 4 (or past
            // -2.5 on the left).
            if (transform.position.x < 4 && _gameStarted)
            {
                if (directionL)
                {
                    // With directionL true, right uses factor 0.4 and left uses 0.7; otherwise the
                    // factors swap.
                    transform.Translate(transform.right * Time.deltaTime * playerSpeed * 0.4f * SkyManager.GlobalVariables.currentSpeed);
                }
                else
                {
                    transform.Translate(transform.right * Time.deltaTime * playerSpeed * 0.7f * SkyManager.GlobalVariables.currentSpeed);
                }
                
            }
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) )
        {
            if (transform.position.x > -2.5f && _gameStarted)
            {
                if(!directionL)
                {
                    transform.Translate(-transform.right * Time.deltaTime * playerSpeed * 0.4f * SkyManager.GlobalVariables.currentSpeed);
                }else
                {
                    transform.Translate(-transform.right * Time.deltaTime * playerSpeed * 0.7f * SkyManager.GlobalVariables.currentSpeed);
                }
               
            }
        }
    }

    public void ChangeDirection()
    {
        directionL = !directionL;
        transform.Rotate(0, 180, 0);
    }


    public void SlowDown()
    {
        hit = true;
        // Calling this again mid-bounce recomputes both heights from the current y.
        newHeight = transform.position.y + 1.5f;
        originalHeight = transform.position.y - 0.5f;
        originalZ = transform.position.z;

    }

    public void StartGame()
    {
        _gameStarted = true;
        // SkyManager only accelerates and scrolls while this shared flag is true.
        SkyManager.GlobalVariables.fallStarted = true;
    }

    public void EndGame()
    {
        endGame = true;
        // Clearing the flag stops SkyManager's speed growth, scrolling, key handling and cloud
        // spawning.
        SkyManager.GlobalVariables.fallStarted = false;
    }
}
