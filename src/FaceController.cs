using UnityEngine;

/// <summary>
/// Shows the face's hurt look when the sleeper is hit.
/// </summary>
public class FaceController : MonoBehaviour
{
    private Animator faceAnimator;

    // Start is called before the first frame update
    void Start()
    {
        faceAnimator = transform.GetComponent<Animator>();
    }

    public void Hit()
    {
        faceAnimator.SetTrigger("Hit");
    }
}
