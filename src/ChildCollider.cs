/*
 * Tracks which objects currently overlap one trigger collider, so movers can ask whether a side is
 * touching something with a given tag. Entering adds an object without duplicates, and leaving
 * removes it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ChildCollider : MonoBehaviour
{
    public List<GameObject> collidedObjects = new List<GameObject>();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        AddToList(collision.gameObject);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Because AddToList never stores duplicates, removing the first match takes the object
        // fully out of the list.
        collidedObjects.Remove(collision.gameObject);
    }

    //Functions to return object if collided

    public bool IsColliding()
    {
        return collidedObjects.Count > 0 ? true : false;
    }

    /// <summary>
    /// The argument is compared with each object's tag, not with its name.
    /// </summary>
    public bool CheckColObject(string name)
    {
        foreach(GameObject o in collidedObjects)
        {
            if(o.tag == name)
            {
                return true;
            }
        }
        return false;
    }

    public GameObject GetColObject(string name)
    {
        // Returns the first matching object in entry order, or null when none matches.
        foreach (GameObject o in collidedObjects)
        {
            if (o.tag == name)
            {
                return o;
            }
        }
        return null;
    }

    private void AddToList(GameObject toBeAdded)
    {
        foreach (GameObject o in collidedObjects)
        {
            if(o == toBeAdded)
            {
                return;
            }
        }
        collidedObjects.Add(toBeAdded);
    }
}
