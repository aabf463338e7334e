/*
 * Keeps a chain of spawned body parts trailing behind a head. Snake spawns the parts in Awake, the
 * final one from the tail prefab, then each frame places part i's target i+1 units behind its own
 * position, opposite the neck-to-nose direction, with a smoothing time that grows with i so later
 * parts lag more. Each SnakeBodyPart turns toward its target and smooth-damps its Rigidbody2D
 * there while trackTarget is true. RemovePiece stops a part tracking, drops it from the list and
 * destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Snake : MonoBehaviour
{
    public GameObject nosePivot;
    public GameObject neckPivot;
    public GameObject bodyPartPrefab;
    public GameObject bodyTailPrefab;


    public int numStartingBodyParts = 5;
    public List<GameObject> bodyParts = new List<GameObject>();

    public float bodyCatchUpSpeed = 0.05f;

    Vector3 direction;

    private UnityEngine.Rendering.SortingGroup bodySortingGroup;

    private void Awake()
    {
        SpawnBodyParts();
        // Runs after spawning, since it only orders parts already in the list.
        SetSortingGroup();
    }

    private void SpawnBodyParts()
    {
        for (int i = 0; i < numStartingBodyParts; i++)
        {
            // Example: with the default 5, indices 0 to 3 become pieces and index 4 the tail; a
            // count of 1 gives only a tail, and 0 or less spawns nothing.
            if (i == (numStartingBodyParts - 1))
            {
                AddTail();
            }
            else
            {
                AddPiece();
            }
        }
    }

    private void Update()
    {
        SetBodyPartTargets();
    }

    private void SetBodyPartTargets()
    {
        for (int i = 0; i < bodyParts.Count; i++)
        {
            // Example: nose at (0,1) and neck at (0,0) give direction (0,1), so part 2 targets 3
            // units below the snake's position with smooth time 0.15 at the default speed.
            direction = (nosePivot.transform.position - neckPivot.transform.position).normalized;
            bodyParts[i].GetComponent<SnakeBodyPart>().target = transform.position + -direction * (i + 1);
            bodyParts[i].GetComponent<SnakeBodyPart>().smoothTimeX = bodyCatchUpSpeed * (i + 1);
            bodyParts[i].GetComponent<SnakeBodyPart>().smoothTimeY = bodyCatchUpSpeed * (i + 1);
        }
    }

    private void SetSortingGroup()
    {
        for (int i = 0; i < bodyParts.Count; i++)
        {
            bodySortingGroup = bodyParts[i].GetComponent<UnityEngine.Rendering.SortingGroup>();
            // Part 0 gets order -1, part 1 gets -2 and so on, so each later part draws beneath the
            // one ahead of it.
            bodySortingGroup.sortingOrder = -i - 1;
        }
    }

    public void AddPiece()
    {
        GameObject piece = Instantiate(bodyPartPrefab);
        // New parts start at the snake's own position and then move toward the target set by the
        // call below.
        piece.transform.position = transform.position;

        SnakeBodyPart spm = piece.GetComponent<SnakeBodyPart>();
        spm.snake = this;

        bodyParts.Add(piece);
        SetBodyPartTargets();
    }

    public void AddTail()
    {
        GameObject piece = Instantiate(bodyTailPrefab);
        piece.transform.position = transform.position;

        SnakeBodyPart spm = piece.GetComponent<SnakeBodyPart>();
        spm.snake = this;

        bodyParts.Add(piece);
        SetBodyPartTargets();
    }

    public void RemovePiece(GameObject bodyPart)
    {
        // Stops tracking first so the part does not keep moving in Update before Destroy takes
        // effect at the end of the frame.
        bodyPart.GetComponent<SnakeBodyPart>().trackTarget = false;

        bodyParts.Remove(bodyPart);
        Destroy(bodyPart);

        // I don't know if destoryed items stay in the list. This should prevent that
        bodyParts.RemoveAll(part => part == null);
    }
}

public class SnakeBodyPart : MonoBehaviour
{
    public Snake snake;
    public float smoothTimeX;
    public float smoothTimeY;
    public bool trackTarget = true;

    Rigidbody2D myRigidbody2D;
    Vector2 velocity = new Vector2();
    public GameObject pivot;

    public Vector3 target;

    float angleToTarget;
    Quaternion q;

    private void Awake()
    {
        myRigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        if (trackTarget && myRigidbody2D != null)
        {
            Vector3 distance = target - transform.position;
            angleToTarget = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
            // Atan2 gives the angle from +x; subtracting 90 makes the part's local up axis point
            // at the target.
            q = Quaternion.Euler(0, 0, angleToTarget - 90);
            transform.rotation = q;

            // x and y damp separately, each keeping its own velocity component between frames.
            float x = Mathf.SmoothDamp(transform.position.x, target.x, ref velocity.x, smoothTimeX);
            float y = Mathf.SmoothDamp(transform.position.y, target.y, ref velocity.y, smoothTimeY);
            myRigidbody2D.MovePosition(new Vector2(x, y));
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
