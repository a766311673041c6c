using UnityEngine;

/// <summary>
/// Removes the shooting star once it drops to y -10.
/// </summary>
public class ShootingStarScript : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.position.y <= -10)
        {
            Destroy(gameObject);
        }
    }

    public void Direction()
    {

    }

}
