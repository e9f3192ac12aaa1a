/*
 * Pressing A enqueues a logging action. A coroutine started in Start runs the queued actions one
 * at a time and waits two seconds after each one, so rapid presses are spread out instead of all
 * logging together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    Queue<System.Action> queue = new Queue<System.Action>();

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TestQueue());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {  
            queue.Enqueue(() => 
            {
                Debug.Log("Execute me!");
            });
        }
    }

    IEnumerator TestQueue()
    {
        while(true)
        {
            if(queue.Count > 0)
            {
                queue.Dequeue().Invoke();

                yield return new WaitForSeconds(2);
            }

            // Yields once per frame so the endless loop keeps polling without blocking the main
            // thread while the queue is empty.
            yield return null;
        }
    }
}
