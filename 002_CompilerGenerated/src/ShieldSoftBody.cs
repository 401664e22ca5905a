/*
 * Makes three shield meshes wobble like soft bodies and starts Die when the shield is too far from
 * the player, outlives lifeTime or drops below zero hitPoints. Start stores each mesh's rest
 * vertices and random starting velocities in lists indexed by vertex. Each Update springs every
 * vertex toward rest with drag, adds a one-frame impulse around hitPos when one is pending, and
 * writes the vertices back. The r mesh moves only while its renderer is enabled, and no mesh
 * deforms if the frame rate was low at start.
 */
using System;
using System.Collections;
using UnityEngine;
using CompilerGenerated;

[Serializable]
public class ShieldSoftBody : MonoBehaviour
{
    public float hitPoints;

    public float lifeTime;

    public float cutoffDist;

    public float mass;

    public float drag;

    public float force;

    public float randomVelocity;

    /// <summary>
    /// Pending hit, compared directly against the meshes' vertex coordinates; Vector3.zero means
    /// none, so a hit exactly there is ignored.
    /// </summary>
    public Vector3 hitPos;

    public Vector3 hitVelocity;

    /// <summary>
    /// Falloff radius of a hit: a vertex at hitPos gets the full hitVelocity, and one hitForce or
    /// farther away gets none.
    /// </summary>
    public float hitForce;

    /// <summary>
    /// Rest position of each eMesh vertex, in vertex-array order; rOrig and sOrig do the same for
    /// the other meshes.
    /// </summary>
    public UnityScript.Lang.Array eOrig = new UnityScript.Lang.Array();

    public UnityScript.Lang.Array rOrig = new UnityScript.Lang.Array();

    public UnityScript.Lang.Array sOrig = new UnityScript.Lang.Array();

    /// <summary>
    /// Per-vertex velocities, index-matched to the vertex arrays and carried between frames.
    /// </summary>
    public UnityScript.Lang.Array eVel = new UnityScript.Lang.Array();

    public UnityScript.Lang.Array rVel = new UnityScript.Lang.Array();

    public UnityScript.Lang.Array sVel = new UnityScript.Lang.Array();

    public MeshFilter eMesh;

    public MeshFilter rMesh;

    public MeshFilter sMesh;

    public GameObject player;

    public bool done;

    private bool slow;

    private Renderer rRenderer;

    private float createdTime;

    public void Awake()
    {
        this.rRenderer = this.rMesh.renderer;
    }

    public void Start()
    {
        this.createdTime = Time.time;
        this.done = false;
        FPS fps = (FPS)UnityEngine.Object.FindObjectOfType(typeof(FPS));
        // Read once, so the choice to skip deformation holds for this shield's whole life.
        this.slow = fps.fps < 25;
        int i = 0;
        Vector3[] vertices = this.eMesh.mesh.vertices;
        int num = vertices.Length;
        while (i < num)
        {
            this.eOrig.Add(vertices[i]);
            // Every vertex starts with a random velocity up to randomVelocity, so the shield
            // wobbles from the first frame.
            this.eVel.Add(UnityEngine.Random.insideUnitSphere * this.randomVelocity);
            i++;
        }
        int j = 0;
        Vector3[] vertices2 = this.rMesh.mesh.vertices;
        int num2 = vertices2.Length;
        while (j < num2)
        {
            this.rOrig.Add(vertices2[j]);
            this.rVel.Add(UnityEngine.Random.insideUnitSphere * this.randomVelocity);
            j++;
        }
        int k = 0;
        Vector3[] vertices3 = this.sMesh.mesh.vertices;
        int num3 = vertices3.Length;
        while (k < num3)
        {
            this.sOrig.Add(vertices3[k]);
            this.sVel.Add(UnityEngine.Random.insideUnitSphere * this.randomVelocity);
            k++;
        }
    }

    public void Update()
    {
        if (!this.done)
        {
            float magnitude = (this.player.transform.position - this.transform.position).magnitude;
            // While done stays false, Die is started again on every frame this condition holds.
            if (magnitude > this.cutoffDist || Time.time > this.createdTime + this.lifeTime || this.hitPoints < 0f)
            {
                this.StartCoroutine(this.Die());
            }
        }
        // The lifetime check above still runs when this returns early.
        if (!this.eMesh || !this.rMesh || !this.sMesh || this.slow)
        {
            return;
        }
        Vector3[] vertices = this.eMesh.mesh.vertices;
        // Stays null while the r renderer is disabled; the r loops and the write-back check the
        // same flag.
        Vector3[] array = default(Vector3[]);
        if (this.rRenderer.enabled)
        {
            array = this.rMesh.mesh.vertices;
        }
        Vector3[] vertices2 = this.sMesh.mesh.vertices;
        if (this.hitPos != Vector3.zero)
        {
            int i = 0;
            int length = vertices.Length;
            while (i < length)
            {
                Vector3 vector = (Vector3)this.eVel[i];
                Vector3 vector2 = (Vector3)this.eOrig[i];
                Vector3 lhs = vertices[i];
                // With hitForce 2, a vertex 0.5 from hitPos gains 1 - 0.25 = 0.75 of hitVelocity.
                vector += this.hitVelocity * (1f - Mathf.Clamp01((this.hitPos - vertices[i]).magnitude / this.hitForce));
                // Spring toward the rest position, with stiffness force over mass.
                vector += (vector2 - lhs) * this.force / this.mass * Time.deltaTime;
                // Drag removes drag/mass times deltaTime of the velocity; drag 1, mass 2 and 0.02
                // s take off 1% per frame.
                vector -= vector * this.drag / this.mass * Time.deltaTime;
                // Position moves with the already updated velocity.
                lhs += vector * Time.deltaTime;
                vertices[i] = lhs;
                this.eVel[i] = vector;
                i++;
            }
            int j = 0;
            while (this.rRenderer.enabled && j < array.Length)
            {
                Vector3 vector3 = (Vector3)this.rVel[j];
                Vector3 vector4 = (Vector3)this.rOrig[j];
                Vector3 lhs2 = array[j];
                vector3 += this.hitVelocity * (1f - Mathf.Clamp01((this.hitPos - array[j]).magnitude / this.hitForce));
                vector3 += (vector4 - lhs2) * this.force / this.mass * Time.deltaTime;
                vector3 -= vector3 * this.drag / this.mass * Time.deltaTime;
                lhs2 += vector3 * Time.deltaTime;
                array[j] = lhs2;
                this.rVel[j] = vector3;
                j++;
            }
            int k = 0;
            int length3 = vertices2.Length;
            while (k < length3)
            {
                Vector3 vector5 = (Vector3)this.sVel[k];
                Vector3 vector6 = (Vector3)this.sOrig[k];
                Vector3 lhs3 = vertices2[k];
                vector5 += this.hitVelocity * (1f - Mathf.Clamp01((this.hitPos - vertices2[k]).magnitude / this.hitForce));
                vector5 += (vector6 - lhs3) * this.force / this.mass * Time.deltaTime;
                vector5 -= vector5 * this.drag / this.mass * Time.deltaTime;
                lhs3 += vector5 * Time.deltaTime;
                vertices2[k] = lhs3;
                this.sVel[k] = vector5;
                k++;
            }
            // Clearing the hit makes the impulse last exactly one frame.
            this.hitPos = Vector3.zero;
        }
        else
        {
            int l = 0;
            int length4 = vertices.Length;
            while (l < length4)
            {
                Vector3 vector7 = (Vector3)this.eVel[l];
                Vector3 vector8 = (Vector3)this.eOrig[l];
                Vector3 lhs4 = vertices[l];
                vector7 += (vector8 - lhs4) * this.force / this.mass * Time.deltaTime;
                vector7 -= vector7 * this.drag / this.mass * Time.deltaTime;
                lhs4 += vector7 * Time.deltaTime;
                vertices[l] = lhs4;
                this.eVel[l] = vector7;
                l++;
            }
            int m = 0;
            while (this.rRenderer.enabled && m < array.Length)
            {
                Vector3 vector9 = (Vector3)this.rVel[m];
                Vector3 vector10 = (Vector3)this.rOrig[m];
                Vector3 lhs5 = array[m];
                vector9 += (vector10 - lhs5) * this.force / this.mass * Time.deltaTime;
                vector9 -= vector9 * this.drag / this.mass * Time.deltaTime;
                lhs5 += vector9 * Time.deltaTime;
                array[m] = lhs5;
                this.rVel[m] = vector9;
                m++;
            }
            int n = 0;
            int length6 = vertices2.Length;
            while (n < length6)
            {
                Vector3 vector11 = (Vector3)this.sVel[n];
                Vector3 vector12 = (Vector3)this.sOrig[n];
                Vector3 lhs6 = vertices2[n];
                vector11 += (vector12 - lhs6) * this.force / this.mass * Time.deltaTime;
                vector11 -= vector11 * this.drag / this.mass * Time.deltaTime;
                lhs6 += vector11 * Time.deltaTime;
                vertices2[n] = lhs6;
                this.sVel[n] = vector11;
                n++;
            }
        }
        // Mesh.vertices hands back a copy, so edited arrays must be assigned back to change the
        // mesh.
        this.eMesh.mesh.vertices = vertices;
        if (this.rRenderer.enabled)
        {
            this.rMesh.mesh.vertices = array;
        }
        this.sMesh.mesh.vertices = vertices2;
    }

    public IEnumerator Die()
    {
        return new ShieldSoftBodyDieRoutine(this).GetEnumerator();
    }

    public void Main()
    {
        this.player = GameObject.FindWithTag("Player");
    }
}
