using UnityEngine;

public class StarScript : MonoBehaviour
{
    private float offsetX;
    private float offsetY;

    private MeshRenderer meshRender;
    // Start is called before the first frame update
    void Start()
    {
        offsetX = 0;
        offsetY = 0;

        meshRender = gameObject.GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        offsetX += Time.deltaTime * 0.1f;
        // Vertical scroll follows the fall speed, while the horizontal drift stays steady.
        offsetY += Time.deltaTime * 0.5f * SkyManager.GlobalVariables.currentSpeed;

        // Accessing .material gives this renderer its own material instance, so other objects
        // sharing it do not scroll.
        meshRender.material.SetTextureOffset("_MainTex", new Vector2(offsetX, -offsetY));
    }
}
