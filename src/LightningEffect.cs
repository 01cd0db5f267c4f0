using UnityEngine;

public class LightningEffect : MonoBehaviour
{
    public Transform target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {


        // Faces the target every frame. Once the target is destroyed, Unity's null check fails and
        // the effect removes itself.
        if(target)
        {
            transform.LookAt(target);
        }
        else
        {
            Destroy(this.gameObject);
        }
       
    }
}
