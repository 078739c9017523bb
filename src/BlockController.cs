/*
 * Drags a piece by one of its blocks. Mouse down records the parent's start position and cursor
 * offset. Update keeps the parent under the cursor at Game.MIN_Z. Mouse up passes the parent and
 * its start position to Game.onPieceDrop.
 */
using UnityEngine;

class BlockController : MonoBehaviour
{
    bool dragging = false;

    float distance;

    Vector3 diff;


    Vector3 firstPos;


    void OnMouseEnter()
    {
    }

    void OnMouseExit()
    {
    }

    void OnMouseDown()
    {
        if (!Winner.puzzleHasSolved && !PuaseMenu.gameIsPaused)
        {
            firstPos = transform.parent.position;
            distance = Vector3.Distance(transform.parent.position, Camera.main.transform.position);
            Vector3 v3 = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            diff = transform.parent.position - v3;
            diff.z = 0;
            dragging = true;
            // Each grab lowers the shared MIN_Z by 0.1, so each newly grabbed piece gets a lower z
            // than any earlier one.
            Game.MIN_Z -= 0.1f;
        }

    }

    void OnMouseUp()
    {
        dragging = false;


        Camera.main.GetComponent<Game>().onPieceDrop(transform.parent, firstPos);

    }

    void Update()
    {
        if (dragging)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 v3 = ray.GetPoint(distance);
            v3 = new Vector3(v3.x, v3.y, Game.MIN_Z);
            transform.parent.position = v3 + diff;

        }
    }

}
