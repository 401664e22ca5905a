using UnityEngine;

/// <summary>
/// Sways a per-instance copy of the mesh along windDirection with a sine wave. It only runs once
/// isEnabled is set.
/// </summary>
public class TreeWind : CnBehaviour
{
    public float windStrength = 0.1f; // Adjust this for stronger/weaker tree movement
    public float windSpeed = 1.0f; // Adjust this for faster/slower movement
    public float windScale = 1.75f; // Adjust for the height effect
    public Vector3 windDirection = new Vector3(1.0f, 0.25f, 0.25f); // Adjust for the wind direction

    private Mesh mesh;
    private Vector3[] baseVertices;

    private Vector3[] animatedVertices;
    private Color[] colors;
    private Vector3 normDir; // Normalized version of windDirection
    private float timeOffset;
    public bool isEnabled = false;

    public override void Start()
    {
        // Get the tree's mesh
        MeshFilter treeMeshFilter = GameObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
        //Clone the mesh so real one isn't modified
        mesh = (Mesh)Object.Instantiate(treeMeshFilter.mesh);
        // Assigning the clone back means only this tree's mesh is animated, not the shared asset.
        treeMeshFilter.mesh = mesh;

        baseVertices = mesh.vertices; // Store the original vertices
        //Make a blank array to modify and save calculations for
        animatedVertices = new Vector3[baseVertices.Length];

        // Get the tree's vertex colors (used to define parts that should not move)
        colors = mesh.colors;

        // Normalize wind direction once here instead of in FixedUpdate to save performance
        normDir = windDirection.normalized;

        // Random offset so every tree wont sway the same way
        timeOffset = Random.value * 100f;

        // Divides by the scale length so large trees do not sway further in world space. Unit
        // scale (1,1,1) has length about 1.73, which gives 0.1 / 1.73, about 0.058. The 0.01 floor
        // avoids dividing by zero.
        float origStrenth = windStrength;
        float scaleNum = Transform.localScale.magnitude;
        windStrength = origStrenth * (1 / Mathf.Max(scaleNum, 0.01f));
    }

    float frameTimer = 0f;
    const float FRAME_INTERVAL = 0.04f; // 25 FPS

    public override void FixedUpdate()
    {
        if (!isEnabled)
            return;
        
        // deltaTime inside FixedUpdate gives the fixed step. At a 0.02 step this updates every
        // second call, about 25 times per second.
        frameTimer += Time.deltaTime;
        // Manual 25 FPS check
        if (frameTimer < FRAME_INTERVAL)
            return;
        // Subtracting keeps the leftover time so the average rate stays steady instead of
        // drifting.
        frameTimer -= FRAME_INTERVAL;
    

        // Pre-compute the wind phase for this frame.
        float windPhase = Time.time * windSpeed + timeOffset;

        // Loop through all vertices
        for (int i = 0; i < baseVertices.Length; i++)
        {
            Vector3 vertex = baseVertices[i];
            // Get the weight: using only the red channel.
            float w = (colors != null && colors.Length > i) ? colors[i].r : 1.0f;
            // Compute sine wave offset
            float offset = Mathf.Sin(Vector3.Dot(vertex, normDir) * windScale + windPhase) * w * windStrength;
            animatedVertices[i] = vertex + normDir * offset;
        }

        // Apply the modified vertices
        mesh.vertices = animatedVertices;
    }
}
