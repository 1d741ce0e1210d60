/*
 * Draws a thin two-point line, white to grey, from this object's position to JoinTarget1,
 * resetting both ends every frame so it follows either one as it moves.
 */
using UnityEngine;

public class line: MonoBehaviour { //miÄ™dzy dwoma punktami ---

    public Transform JoinTarget1;

    private LineRenderer lineRenderer;
    private GameObject splawik;

    Color c1 = Color.white;
    Color c2 = Color.gray;
    int lengthOfLineRenderer = 2;

    void Start() {
        lineRenderer = GetComponent < LineRenderer > ();

        lineRenderer.SetColors(c1, c2);
        lineRenderer.SetWidth(.02f, .02f);
        lineRenderer.SetVertexCount(lengthOfLineRenderer);
    }
    void Update() {
        var p1 = transform.position;
        var p2 = JoinTarget1.position;

        lineRenderer.SetPosition(0, p1);
        lineRenderer.SetPosition(1, p2);
    }
};
