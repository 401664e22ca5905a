/*
 * Drives an object forward along its local Z axis under arrow-key control and trails a wall behind
 * it. Update moves and turns the object, stretches the active wall to cover the distance travelled
 * since the last turn, and then, on the first frame or on a turn, spawns a new wall at
 * referenceObject. lastPosition, dirZ and dirX carry the start point and axis of the current wall
 * segment from one frame to the next.
 */
using UnityEngine;

[System.Serializable]
public class MoveCycleDigitallyJs : MonoBehaviour
{
    public float currentVelocity;
    public Transform referenceObject;
    public Transform wallObject;
    public float objectDistance;
    public Vector3 lastPosition;
    Transform currentWallObject;
    /// <summary>
    /// dirZ and dirX hold ±0.5 or 0, so that length times dir gives the offset from the segment
    /// start to the wall's midpoint.
    /// </summary>
    public float dirZ;
    public float dirX;

    public MoveCycleDigitallyJs()
    {
        currentVelocity = 10.0f;
        objectDistance = 2.0f;
        lastPosition = Vector3.zero;
        dirZ = 0.5f;
        dirX = 0.0f;
    }

    public void Update()
    {
        // Scaling by deltaTime makes currentVelocity a speed in units per second.
        float move = currentVelocity * Time.deltaTime;
        transform.Translate(0.0f, 0.0f, move);
        if(Input.GetKeyDown("up")) currentVelocity += 10;
        if(Input.GetKeyDown("down")) currentVelocity -= 10;
        if(Input.GetKeyDown("left")) transform.Rotate(0.0f, -90.0f, 0.0f);
        if(Input.GetKeyDown("right")) transform.Rotate(0.0f, 90.0f, 0.0f);
        // The wall is stretched before any new one is spawned, so on a turn frame the old wall
        // gets its final length first.
        if(currentWallObject)
        {
            // dirZ of 0 means travel along X, so the length is measured on X. Otherwise it is
            // measured on Z.
            if(dirZ == 0)
            {
                float newZ = Mathf.Abs(lastPosition.x - referenceObject.transform.position.x);
                Vector3 tmpScale = currentWallObject.transform.localScale;
                tmpScale.z = newZ;
                currentWallObject.transform.localScale = tmpScale;
            }
            else
            {
                float newZ = Mathf.Abs(lastPosition.z - referenceObject.transform.position.z);
                Vector3 tmpScale = currentWallObject.transform.localScale;
                tmpScale.z = newZ;
                currentWallObject.transform.localScale = tmpScale;
            }
               
            // This centres the wall halfway along the segment. For example, start z 0 and length 6
            // with dirZ 0.5 gives z 3. With a dir of 0 the coordinate stays at the start value.
            float tmpValue = lastPosition.z + ((currentWallObject.transform.localScale.z) * dirZ);
            Vector3 tmp = currentWallObject.transform.position;
            tmp.z = tmpValue;
            currentWallObject.transform.position = tmp;
            
            float tmpValue2 = lastPosition.x + ((currentWallObject.transform.localScale.z) * dirX);
            Vector3 tmp2 = currentWallObject.transform.position;
            tmp2.x = tmpValue2;
            currentWallObject.transform.position = tmp2;
    }
        // The zero vector marks the not-yet-started state, so the first Update spawns the first
        // wall. The rotation above has already been applied when this runs.
        if((lastPosition == Vector3.zero) || Input.GetKeyDown("left") || Input.GetKeyDown("right"))
        {
            currentWallObject = (Transform)Instantiate(wallObject, referenceObject.transform.position, referenceObject.transform.rotation);
            lastPosition = transform.position;
            // eulerAngles.y lies in 0 to 360 and is rounded to match exactly one of the four
            // headings. If it matches none of them, the previous direction is kept.
            if((Mathf.Round(transform.eulerAngles.y)) == 0)
            {
                dirZ = 0.5f;
                dirX = 0;
            }
            else if((Mathf.Round(transform.eulerAngles.y)) == 90)
            {
                dirZ = 0;
                dirX = 0.5f;
            }
            else if((Mathf.Round(transform.eulerAngles.y)) == 180)
            {
                dirZ = 0.5f * -1;
                dirX = 0;
            }
            else if((Mathf.Round(transform.eulerAngles.y)) == 270)
            {
                dirZ = 0;
                dirX = 0.5f * -1;
            }
        }
    }

    public void Main()
    {
    }
}
