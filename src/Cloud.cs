using UnityEngine;

public class Cloud : MonoBehaviour
{
    public float speed, resetOffset;

    Vector3 initialPos;

    // Start is called before the first frame update
    void Start()
    {
        initialPos = transform.position;

    }

    // Update is called once per frame
    void Update()
    {
        // The cloud moves along its negative forward vector; the reset below assumes this raises
        // world z.
        transform.Translate(-transform.forward * speed * Time.deltaTime);


        // Once the cloud has drifted resetOffset past its start on z, it snaps back, which makes
        // the drift loop.
        if(transform.position.z > initialPos.z + resetOffset)
        {
            transform.position = initialPos;
        }

    }
}
