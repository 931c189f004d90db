using UnityEngine;
using System.Collections.Generic;

public class Snails : MonoBehaviour
{
    List<GameObject> _snails = new List<GameObject>();
 
    static bool _snailDead = false;

    /* Unity function. */
    void Start()
    {
        GameObject[] _gameObjects = (GameObject[]) FindObjectsOfType(typeof(GameObject));
        for(int i = 0; i < _gameObjects.Length; ++i)
        {
            if(_gameObjects[i].name.Contains("Snail"))
            {
                _gameObjects[i].AddComponent<Snail>();
                _gameObjects[i].AddComponent<Bubble>();

                _snails.Add(_gameObjects[i]);
            }
        }
    }

    /* Return list af all snails in scene.
     */
    public List<GameObject> GetSnails()
    {
        return _snails;
    }

    /* Set snail dead effect.
     * @param _status - status if snail is dead or alive
     */
    public static void SnailDead(bool _status)
    {
        _snailDead = _status;
    }

    /* Returns snail dead effect.
    * @return - Snail dead effect
    */
    public static bool SnailDead()
    {
        return _snailDead;
    }
}
