/*
 * Base class for scripted scenes. Start launches the subclass's Theater coroutine. CreateActor
 * clones the first actorList entry whose GameObject name equals the given name, places it at the
 * position, activates it and returns its Actor, or returns null when no entry matches.
 */
using UnityEngine;
using System.Collections;

namespace Theater
{
    public abstract class TheaterSystem : MonoBehaviour
    {
        [SerializeField] Actor[] actorList;
        protected abstract IEnumerator Theater();
        protected Actor CreateActor(string _rName, Vector3 position)
        {
            foreach (var actor in actorList)
            {
                if (_rName == actor.gameObject.name)
                {
                    var inst = Instantiate(actor.gameObject, position, Quaternion.identity) as GameObject;
                    inst.SetActive(true);
                    return inst.GetComponent<Actor>();
                }
            }
            return null;
        }

        void Start()
        {
            StartCoroutine(Theater());
        }
    }
}
