/*
 * Lets the player drag a crate, glides it in to a spawn point, bobs and spins it while idle, and
 * breaks it open into a shark on a quick tap or when isExploded is set from outside. Each frame
 * Update runs the spawn glide, then touch handling, then the clamp to the local bounds, then the
 * idle bob, so a glide or drag is clamped before the bob starts from it. Breaking goes through one
 * coroutine that marks isBreaking, waits, spawns the shark into its ocean, saves and destroys the
 * crate. The glide, touch and bob steps share isSpawned, animate and the animateMin/animateMax
 * targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxMovement : MonoBehaviour
{
    /// <summary>
    /// Bounds are in the parent's local space; LimitPosition keeps x within [Xmin, Xmax] and y
    /// within [Ymin, Ymax].
    /// </summary>
    float Xmax = 0.2f;
    float Xmin = -4.45f;

    float Ymax = 0.32f;
    float Ymin = -8f;

    public AudioSource crateBreaking;
    public GameObject shark;
    public bool isSpawned;
    public bool isExploded;
    Vector3 spawnDestination;

    Rigidbody2D rb;
    /// <summary>
    /// Seconds summed over the Began frame and each Moved frame of a drag on this crate; stationary
    /// frames add nothing. It is compared to 0.3 on release to tell a tap from a drag.
    /// </summary>
    float touchTime = 0;
    float deltaX, deltaY;
    bool isSelected;
    /// <summary>
    /// Set when the break coroutine starts and not cleared, since the crate is destroyed at its
    /// end; it blocks a second break from a tap or from isExploded.
    /// </summary>
    bool isBreaking;
    bool movementIsAllowed=false;
    public bool animate = false;
    bool moveUp, moveDown;

    public Vector2 animateMax;
    public Vector2 animateMin;

    bool rotateRight;

    // Start is called before the first frame update
    void Start()
    {
        moveUp = true;
        moveDown = false;
        isExploded = false;
        touchTime = 0;
        movementIsAllowed = false;
        isSelected = false;
        rb = this.GetComponent<Rigidbody2D>();

        // Random.Range with int bounds excludes the upper one, so this is 0 or 1: an even chance
        // of spinning either way.
        int RandomRotation = Random.Range(0, 2);
        if (RandomRotation == 0)
            rotateRight = true;
        else
            rotateRight = false;
    }

    private void Update()
    {
        CheckSpawnMovement();
        CheckTouchMovement();
        LimitPosition();
        Animate();
    }
    
    void CheckTouchMovement()
    {
        // External trigger for breaking the crate: it does the same work as a quick tap, then
        // resets the flag. A crate already breaking is not broken again.
        if (isExploded && !isBreaking)
        {
            StartCoroutine(SpawnSharkAtposition());
            SpawnSharkBox.noOfBoxesSpawned--;
            this.GetComponent<Animator>().SetBool("isExploded", true);
            crateBreaking.Play();
            isExploded = false;
        }
        
        // Every crate reads the first touch, but only the one whose collider
        // Physics2D.OverlapPoint returns at the start point gets selected.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 touchPoint = Camera.main.ScreenToWorldPoint(touch.position);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    if (this.GetComponent<Collider2D>() == Physics2D.OverlapPoint(touchPoint))
                    {
                        // The finger-to-centre offset is kept so the crate does not jump under the
                        // finger; e.g. a finger at (1, 2) on a crate at (0.8, 1.5) stores (0.2,
                        // 0.5), and a move to (2, 2) puts the crate at (1.8, 1.5).
                        deltaX = touchPoint.x - this.transform.position.x;
                        deltaY = touchPoint.y - this.transform.position.y;
                        isSelected = true;

                        movementIsAllowed = true;
                        // Grabbing interrupts the spawn glide, so CheckSpawnMovement stops pulling
                        // the crate.
                        isSpawned = false;
                        touchTime += Time.deltaTime;

                        animate = false;
                    }
                    break;

                case TouchPhase.Moved:
                    if (movementIsAllowed)
                    {   
                        rb.MovePosition(new Vector2(touchPoint.x - deltaX, touchPoint.y - deltaY));
                        touchTime += Time.deltaTime;
                    }
                    break;

                case TouchPhase.Canceled:
                    // A canceled touch lets go of the crate as a release does, but never taps it.
                    isSelected = false;
                    goto case TouchPhase.Ended;

                case TouchPhase.Ended:
                    movementIsAllowed = false;

                    // A release within 0.3 seconds of accumulated drag time on this crate counts
                    // as a tap and breaks it open, unless it is breaking already.
                    if (touchTime < 0.3f && isSelected && !isBreaking)
                    {
                        StartCoroutine(SpawnSharkAtposition());
                        SpawnSharkBox.noOfBoxesSpawned--;
                        this.GetComponent<Animator>().SetBool("isExploded", true);
                        crateBreaking.Play();
                    }
                    touchTime = 0;
                    isSelected = false;

                    // The bob restarts 0.1 above and below wherever the crate was released.
                    animate = true;
                    animateMax = new Vector2(this.transform.position.x, this.transform.position.y + 0.1f);
                    animateMin = new Vector2(this.transform.position.x, this.transform.position.y - 0.1f);
                    break;
            }
        }
    }

    /// <summary>
    /// Only stores the target; the glide runs once isSpawned is set true.
    /// </summary>
    public void SetSpawnDestination(Vector2 dest)
    {
        spawnDestination = dest;
    }

    void CheckSpawnMovement()
    {
        if (isSpawned)
        {
            // Lerp by 2·deltaTime moves a share of the remaining gap each frame, about 3% at 60
            // fps, so the crate slows as it nears and never exactly arrives; the 0.2 threshold
            // ends the glide.
            transform.position = Vector3.Lerp(transform.position, spawnDestination, 2f * Time.deltaTime);
            if (Vector2.Distance(transform.position, spawnDestination) < 0.2f)
            {
                isSpawned = false;

                animate = true;
                animateMax = new Vector2(this.transform.position.x, this.transform.position.y + 0.1f);
                animateMin = new Vector2(this.transform.position.x, this.transform.position.y - 0.1f);

                //Saving Ocean Objects
                SavedDataManagement.instance.SaveOceanObjects();
                SavedDataManagement.instance.SavePlayerData();
            }
        }
    }

    IEnumerator SpawnSharkAtposition()
    {
        isBreaking = true;
        // The delay lets the break animation and sound play before the shark appears.
        yield return new WaitForSeconds(0.4f);

        //Spawn shark
        GameObject go = Instantiate(shark, transform.position, Quaternion.identity);
        go.SetActive(true);

        // The parent is chosen from the prefab's oceanLevel: 1 goes under oceanLevel1, any other
        // value under oceanLevel2.
        if (shark.GetComponent<PropertyOfShark>().oceanLevel == 1)
        {
            go.transform.parent = Initialization.instance.oceanLevel1.transform;
        }
        else
        {
            go.transform.parent = Initialization.instance.oceanLevel2.transform;
        }

        // Destroy takes effect at the end of the frame: leaving the ocean now keeps this crate out
        // of the save.
        this.transform.parent = null;

        //Saving Ocean Objects
        SavedDataManagement.instance.SaveOceanObjects();
        SavedDataManagement.instance.SavePlayerData();

        isSelected = false;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Each axis is clamped separately; e.g. localPosition (1, -9) becomes (0.2, -8). Assigning a
    /// Vector2 sets local z to 0.
    /// </summary>
    void LimitPosition()
    {
        if (this.transform.localPosition.x > Xmax)
        {
            Vector2 newPos = new Vector2(Xmax, this.transform.localPosition.y);
            this.transform.localPosition = newPos;
        }

        if (this.transform.localPosition.x < Xmin)
        {
            Vector2 newPos = new Vector2(Xmin, this.transform.localPosition.y);
            this.transform.localPosition = newPos;
        }

        if (this.transform.localPosition.y > Ymax)
        {
            Vector2 newPos = new Vector2(this.transform.localPosition.x, Ymax);
            this.transform.localPosition = newPos;
        }

        if (this.transform.localPosition.y < Ymin)
        {
            Vector2 newPos = new Vector2(this.transform.localPosition.x, Ymin);
            this.transform.localPosition = newPos;
        }
    }
    
    private void Animate()
    {
        if (animate == true)
        {
            if (moveUp == true)
            {
                // Lerp never reaches its target, so the direction flips within 0.01 of the top and
                // 0.05 of the bottom.
                this.transform.position = Vector3.Lerp(this.transform.position, animateMax, 1.5f * Time.deltaTime);
                if (Vector2.Distance(this.transform.position, animateMax) <= 0.01f)
                {
                    moveUp = false;
                    moveDown = true;
                }
            }

            if (moveDown == true)
            {
                this.transform.position = Vector3.Lerp(this.transform.position, animateMin, 1.5f * Time.deltaTime);
                if (Vector2.Distance(this.transform.position, animateMin) <= 0.05f)
                {
                    moveUp = true;
                    moveDown = false;
                }
            }


            // The spin runs at 15 degrees per second, in the direction chosen in Start, for as
            // long as the bob runs.
            if (!rotateRight)
                this.transform.Rotate(Vector3.back, 15f * Time.deltaTime);
            else
                this.transform.Rotate(Vector3.forward, 15f * Time.deltaTime);
        }
    }
}
