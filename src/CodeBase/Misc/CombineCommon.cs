/*
 * Regroups the listed body parts under a new "Player_Character" object placed at this transform.
 * Parts are grouped by their current parent, and each group is kept sorted by ascending
 * sortingOderPriority as it is built. The new object stays inactive while each group gets a child
 * named after its old parent, and the parts are reparented into it in sorted order. Every part
 * needs a parent and a CombineObjectPart component.
 */
using System.Collections.Generic;
using UnityEngine;
public class CombineCommon : MonoBehaviour
{
    [SerializeField]
    private GameObject[] partsToCombine;
    private GameObject combinedParts;

    private void CreateCombinedParts()
    {
        combinedParts = new GameObject("Player_Character");
        combinedParts.SetActive(false);
        combinedParts.transform.position = transform.position;
    }

    public void CombinePlayerCharacterModel()
    {
        var groups = new Dictionary<GameObject, LinkedList<(int, GameObject)>>();
        for (int i = 0; i < partsToCombine.Length; i++)
        {
            var parentGo = partsToCombine[i].transform.parent.gameObject;
            if (!groups.TryGetValue(parentGo, out LinkedList<(int, GameObject)> list))
            {
                list = new LinkedList<(int, GameObject)>();
                groups[parentGo] = list;
            }
            //always sort during add 
            var node = list.First;
            int prio = partsToCombine[i].GetComponent<CombineObjectPart>().sortingOderPriority;
            while (node != null)
            {
                // Inserting before the first strictly larger priority keeps equal priorities in
                // list order: priorities 2, 1, 2 end up as 1, first 2, second 2.
                if (node.Value.Item1 > prio)
                {
                    break;
                }
                node = node.Next;
            }
            if (node == null)
            {
                list.AddLast((prio, partsToCombine[i]));
            }
            else
            {
                list.AddBefore(node, (prio, partsToCombine[i]));
            }
        }

        CreateCombinedParts();
        foreach(var element in groups)
        {
            var targetGo = new GameObject(element.Key.transform.name);
            targetGo.transform.parent = combinedParts.transform;

            foreach (var item in element.Value)
            {
                // Reparenting in sorted order makes the sibling order follow priority.
                item.Item2.transform.parent = targetGo.transform;
            }
        }

        combinedParts.SetActive(true);
    }
}
