/*
 * Scrolls two vertical columns of team players, left and right, by dragging touches, and keeps
 * each column endless by moving transforms between an active list and a pool. Start fills the
 * pools from the children of the two pool parents, works out screen metrics and lays out the
 * starting columns. Update turns touch movement into calls to MoveLeftSide and MoveRightSide. Each
 * active list stays ordered from lowest to highest, which the recycling relies on: the bottom
 * player is at index 0 and the top player is last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTeamController : MonoBehaviour 
{
    float camScreenHeight;
    float screenWidth;
    /// <summary>
    /// padding, in world units, extends the visible half-height before players are recycled.
    /// </summary>
    float padding = 2f;

    Touch leftTouch;
    Touch rightTouch;
    float scrollSpeed;
    float distanceBetweenPlayers;

    [SerializeField] Transform leftPoolParent;
    [SerializeField] Transform rightPoolParent;

    List<Transform> leftScrollActive = new List<Transform>();
    List<Transform> rightScrollActive = new List<Transform>();

    List<Transform> leftScrollPooled = new List<Transform>();
    List<Transform> rightScrollPooled = new List<Transform>();

    Vector3 upVector;
    Vector3 spawnOffset;

    bool leftTouchActive;
    bool rightTouchActive;

    bool onehand = false;

    void Start()
    {
        foreach (Transform v in leftPoolParent)
        {
            leftScrollPooled.Add(v);
        }

        foreach (Transform v in rightPoolParent)
        {
            rightScrollPooled.Add(v);
        }

        camScreenHeight = Camera.main.orthographicSize;
        // World units per pixel, since the screen height spans twice the orthographic size. With
        // size 5 and 1920 pixels, a 100 pixel drag moves the players about 0.52 units.
        scrollSpeed = (2f * camScreenHeight) / Screen.height;
        // Half the screen width in pixels, which is the boundary between left and right touches.
        screenWidth = Screen.width / 2f;
        // Three player gaps fit in the visible height; an orthographic size of 5 gives gaps of
        // about 3.33 units.
        distanceBetweenPlayers = (2f * camScreenHeight) / 3f;
        upVector = Vector3.up;
        spawnOffset = new Vector3(0, distanceBetweenPlayers, 0);

        InitPlayerTeam();


        if(MainRoot.Instance != null)
        {
            // onehand stays false when there is no MainRoot.
            onehand = MainRoot.Instance.onehanded;
        }
    }


	void Update () 
    {
        if(onehand)
        {
            // In one-handed mode, the first touch drives both columns by the same amount.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    float delta = Input.GetTouch(0).deltaPosition.y;
                    MoveLeftSide(delta);
                    MoveRightSide(delta);
                }
            }
        }
        else
        {
            if (GameManagers.instance.isScrollPlayerController)
            {
                leftTouchActive = false;

                // Only the first two touches are checked. If both are on the left half, the later
                // one wins because this loop has no break, while the right-half loop keeps the
                // first match.
                for (int i = 0; i < Mathf.Min(Input.touchCount, 2); i++)
                {
                    if (Input.GetTouch(i).position.x <= screenWidth)
                    {
                        leftTouch = Input.GetTouch(i);
                        leftTouchActive = true;
                    }
                }

                rightTouchActive = false;

                for (int i = 0; i < Mathf.Min(Input.touchCount, 2); i++)
                {
                    if (Input.GetTouch(i).position.x > screenWidth)
                    {
                        rightTouch = Input.GetTouch(i);
                        rightTouchActive = true;
                        break;
                    }
                }

                // leftTouch can hold a touch from an earlier frame, so the flag decides whether it
                // counts in this frame.
                if (leftTouchActive && leftTouch.phase == TouchPhase.Moved)
                {
                    float delta = leftTouch.deltaPosition.y;
                    MoveLeftSide(delta);
                }

                if (rightTouchActive && rightTouch.phase == TouchPhase.Moved)
                {
                    float delta = rightTouch.deltaPosition.y;
                    MoveRightSide(delta);
                }
            }
        }
	}

    /// <summary>
    /// Takes players from the front of each pool: one at 0, then, step by step, one above and one
    /// below, until the step passes camScreenHeight + padding. With size 5 and padding 2, the steps
    /// are 3.33 and 6.67, giving five players per column from -6.67 to 6.67. Each pool needs at
    /// least that many children.
    /// </summary>
    void InitPlayerTeam()
    {
        //begins of circle
        leftScrollActive.Insert(0, leftScrollPooled[0]);
        leftScrollPooled.RemoveAt(0);
        leftScrollActive[0].gameObject.SetActive(true);
        leftScrollActive[0].localPosition = Vector3.zero;

        rightScrollActive.Insert(0, rightScrollPooled[0]);
        rightScrollPooled.RemoveAt(0);
        rightScrollActive[0].gameObject.SetActive(true);
        rightScrollActive[0].localPosition = Vector3.zero;

        for(float i = distanceBetweenPlayers; i <= camScreenHeight + padding; i += distanceBetweenPlayers)
        {
            leftScrollActive.Add(leftScrollPooled[0]);
            leftScrollPooled.RemoveAt(0);
            leftScrollActive[leftScrollActive.Count - 1].gameObject.SetActive(true);
            leftScrollActive[leftScrollActive.Count - 1].localPosition = new Vector3(0, i, 0);

            rightScrollActive.Add(rightScrollPooled[0]);
            rightScrollPooled.RemoveAt(0);
            rightScrollActive[rightScrollActive.Count - 1].gameObject.SetActive(true);
            rightScrollActive[rightScrollActive.Count - 1].localPosition = new Vector3(0, i, 0);

            leftScrollActive.Insert(0, leftScrollPooled[0]);
            leftScrollPooled.RemoveAt(0);
            leftScrollActive[0].gameObject.SetActive(true);
            leftScrollActive[0].localPosition = new Vector3(0, -1 * i, 0);

            rightScrollActive.Insert(0, rightScrollPooled[0]);
            rightScrollPooled.RemoveAt(0);
            rightScrollActive[0].gameObject.SetActive(true);
            rightScrollActive[0].localPosition = new Vector3(0, -1 * i, 0);
        }
    }

    /// <summary>
    /// Shifts every active player by the drag, then recycles at most one player at each end per
    /// call. Moving up, the top player is pooled once it passes the upper edge. A new player is
    /// added below the lowest once that one has risen within one gap of the lower edge. New players
    /// are placed exactly one gap from their neighbour.
    /// </summary>
    void MoveLeftSide(float delta)
    {
        for(int i = 0; i < leftScrollActive.Count; i++)
        {
            leftScrollActive[i].localPosition = leftScrollActive[i].localPosition + upVector * delta * scrollSpeed;
        }

        if(delta > 0)
        {
            if(leftScrollActive[leftScrollActive.Count - 1].localPosition.y > camScreenHeight + padding)
            {
                leftScrollActive[leftScrollActive.Count - 1].gameObject.SetActive(false);
                leftScrollPooled.Add(leftScrollActive[leftScrollActive.Count - 1]);
                leftScrollActive.RemoveAt(leftScrollActive.Count - 1);
            }

            if (leftScrollActive[0].localPosition.y >= -1 * (camScreenHeight + padding - distanceBetweenPlayers))
            {
                leftScrollActive.Insert(0, leftScrollPooled[0]);
                leftScrollPooled.RemoveAt(0);
                leftScrollActive[0].gameObject.SetActive(true);
                // After the insert, the old lowest player sits at index 1, so the new one lands
                // spawnOffset below it.
                leftScrollActive[0].localPosition = leftScrollActive[1].localPosition - spawnOffset;
            }
        }
        else
        {
            // Moving down, or with a delta of zero, the lowest player is pooled past the bottom
            // edge. A new player is added above the highest once that one has dropped within one
            // gap of the top edge.
            if (leftScrollActive[0].localPosition.y < -1 * (camScreenHeight + padding))
            {
                leftScrollActive[0].gameObject.SetActive(false);
                leftScrollPooled.Add(leftScrollActive[0]);
                leftScrollActive.RemoveAt(0);
            }

            if (leftScrollActive[leftScrollActive.Count - 1].localPosition.y <= camScreenHeight + padding - distanceBetweenPlayers)
            {
                leftScrollActive.Add(leftScrollPooled[0]);
                leftScrollPooled.RemoveAt(0);
                leftScrollActive[leftScrollActive.Count - 1].gameObject.SetActive(true);
                leftScrollActive[leftScrollActive.Count - 1].localPosition = leftScrollActive[leftScrollActive.Count - 2].localPosition + spawnOffset;
            }
        }
    }

    /// <summary>
    /// Same steps as MoveLeftSide, applied to the right column's lists.
    /// </summary>
    void MoveRightSide(float delta)
    {
        for (int i = 0; i < rightScrollActive.Count; i++)
        {
            rightScrollActive[i].localPosition = rightScrollActive[i].localPosition + upVector * delta * scrollSpeed;
        }

        if (delta > 0)
        {
            if (rightScrollActive[rightScrollActive.Count - 1].localPosition.y > camScreenHeight + padding)
            {
                rightScrollActive[rightScrollActive.Count - 1].gameObject.SetActive(false);
                rightScrollPooled.Add(rightScrollActive[rightScrollActive.Count - 1]);
                rightScrollActive.RemoveAt(rightScrollActive.Count - 1);
            }

            if (rightScrollActive[0].localPosition.y >= -1 * (camScreenHeight + padding - distanceBetweenPlayers))
            {
                rightScrollActive.Insert(0, rightScrollPooled[0]);
                rightScrollPooled.RemoveAt(0);
                rightScrollActive[0].gameObject.SetActive(true);
                rightScrollActive[0].localPosition = rightScrollActive[1].localPosition - spawnOffset;
            }
        }
        else
        {
            if (rightScrollActive[0].localPosition.y < -1 * (camScreenHeight + padding))
            {
                rightScrollActive[0].gameObject.SetActive(false);
                rightScrollPooled.Add(rightScrollActive[0]);
                rightScrollActive.RemoveAt(0);
            }

            if (rightScrollActive[rightScrollActive.Count - 1].localPosition.y <= camScreenHeight + padding - distanceBetweenPlayers)
            {
                rightScrollActive.Add(rightScrollPooled[0]);
                rightScrollPooled.RemoveAt(0);
                rightScrollActive[rightScrollActive.Count - 1].gameObject.SetActive(true);
                rightScrollActive[rightScrollActive.Count - 1].localPosition = rightScrollActive[rightScrollActive.Count - 2].localPosition + spawnOffset;
            }
        }
    }

    /// <summary>
    /// Pools players from the top of the left column until three remain, then places them one gap
    /// apart around 0. The left column must have at least three active players, and the right
    /// column is left unchanged.
    /// </summary>
    public void ResetLeftSideForTutorial()
    {
        while(leftScrollActive.Count > 3)
        {
            leftScrollActive[leftScrollActive.Count - 1].gameObject.SetActive(false);
            leftScrollPooled.Add(leftScrollActive[leftScrollActive.Count - 1]);
            leftScrollActive.RemoveAt(leftScrollActive.Count - 1);
        }

        leftScrollActive[0].localPosition = distanceBetweenPlayers * Vector3.down;  
        leftScrollActive[1].localPosition = Vector3.zero;
        leftScrollActive[2].localPosition = distanceBetweenPlayers * Vector3.up;
    }

}
