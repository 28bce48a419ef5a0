/*
 * Lets the player drag a shark with the first touch and bobs it gently while it is not held.
 * Collision reads isSelected to decide which shark may merge. Each frame the touch is handled, the
 * local position is clamped, and the bob is applied.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    float Xmax;
    float Xmin = -4.25f;

    float Ymax = 0.32f;
    float Ymin = -8f;

    Rigidbody2D rb;
    float deltaX, deltaY;
    /// <summary>
    /// True only from a touch beginning on this shark until that touch ends or is canceled.
    /// </summary>
    public bool isSelected;
    bool movementIsAllowed;

    public bool animate;
    bool moveUp, moveDown;
    public Vector2 animateMax;
    public Vector2 animateMin;

    public bool changePosition;

    // Start is called before the first frame update
    void Start()
    {
        changePosition = false;
        moveUp = true;
        moveDown = false;
        animate = true;
        movementIsAllowed = false;
        isSelected = false;
        rb = this.GetComponent<Rigidbody2D>();

        // The bob starts at once around the placed position, 0.05 above and below.
        animateMax = new Vector2(this.transform.position.x, this.transform.position.y + 0.05f);
        animateMin = new Vector2(this.transform.position.x, this.transform.position.y - 0.05f);
    }

    private void Update()
    {
        CheckTouchMovement();
        LimitPosition();
        Animate();
    }

    void CheckTouchMovement()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            Vector2 touchPoint = Camera.main.ScreenToWorldPoint(touch.position);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    if (this.GetComponent<Collider2D>() == Physics2D.OverlapPoint(touchPoint))
                    {
                        // The finger-to-centre offset is kept so the shark moves with the finger
                        // without jumping; e.g. a finger at (1, 2) on a shark at (0.8, 1.5) keeps
                        // (0.2, 0.5).
                        deltaX = touchPoint.x - this.transform.position.x;
                        deltaY = touchPoint.y - this.transform.position.y;

                        movementIsAllowed = true;
                        isSelected = true;
                        animate = false;
                    }
                    break;

                case TouchPhase.Moved:
                    if (movementIsAllowed)
                    {
                        // MovePosition moves the Rigidbody2D during the next physics update rather
                        // than setting the transform directly.
                        rb.MovePosition(new Vector2(touchPoint.x - deltaX, touchPoint.y - deltaY));
                    }
                    break;

                // A cancel is treated like a release: the drag ends and the bob restarts around
                // the drop point.
                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    movementIsAllowed = false;
                    isSelected = false;

                    animate = true;
                    animateMax = new Vector2(this.transform.position.x, this.transform.position.y + 0.05f);
                    animateMin = new Vector2(this.transform.position.x, this.transform.position.y - 0.05f);
                    break;
            }
        }
    }

    /// <summary>
    /// Each axis is clamped on its own in parent-local space; assigning a Vector2 sets local z to
    /// 0.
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
                // Lerp by 2·deltaTime never reaches the target, so the direction flips within 0.01
                // of the top and 0.05 of the bottom; unlike crates, sharks get no spin.
                this.transform.position = Vector3.Lerp(this.transform.position, animateMax, 2f * Time.deltaTime);
                if (Vector2.Distance(this.transform.position, animateMax) <= 0.01f)
                {
                    moveUp = false;
                    moveDown = true;
                }
            }

            if (moveDown == true)
            {
                this.transform.position = Vector3.Lerp(this.transform.position, animateMin, 2f * Time.deltaTime);
                if (Vector2.Distance(this.transform.position, animateMin) <= 0.05f)
                {
                    moveUp = true;
                    moveDown = false;
                }
            }
        }
    }
}
