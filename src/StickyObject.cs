/*
 * Pulls players toward this object. Each Player entering the trigger has its Rigidbody2D added to
 * a list, and every Update pushes each listed body with force travelSpeed along the direction to
 * this object. Entries leave on trigger exit, when destroyed, when they turn kinematic, or through
 * RemovePlayerFromSuctionList.
 */
using UnityEngine;
using System.Collections.Generic; 

public class StickyObject : MonoBehaviour 
{
    private bool turnOnAminProof = false;

     [Range(3f, 20f)]
    public float travelSpeed = 5f;
    private List<Rigidbody2D> rbList = new List<Rigidbody2D>();
    void OnTriggerEnter2D (Collider2D col)
    {
        var player = col.GetComponent<Player>();
        if (player != null)
        {
            // A player that enters twice without leaving is listed twice and pulled twice per
            // frame, and each Remove takes out one entry.
            rbList.Add(player.rb);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        var player = col.GetComponent<Player>();
        if (player != null)
        {
            rbList.Remove(player.rb);
        }
    }

    void Update()
    {
        // Walks backwards, so removing an entry never skips the next one.
        for (int i = rbList.Count - 1; i >= 0; i--)
        {
           if(rbList[i] != null)
           {
                var dir = (transform.position - rbList[i].transform.position).normalized ;
                rbList[i].AddForce( dir * travelSpeed );

                if(rbList[i].isKinematic)
                {
                    rbList.RemoveAt(i);
                }

            }else{
                rbList.RemoveAt(i);
           }
        }
    }

    public void RemovePlayerFromSuctionList(Rigidbody2D player)
    {
        rbList.Remove(player);
    }

    /// <summary>
    /// With turnOnAminProof set, the editor gizmo pass resets the parent's scale to 1.
    /// </summary>
    void OnDrawGizmos() {
        if(Application.isEditor && turnOnAminProof)
        {
            transform.parent.localScale = Vector3.one;
        }
     }
}
