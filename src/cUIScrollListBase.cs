/*
 * List items form a doubly linked chain through Prev and Next. Each UIListItem holds an index and
 * a target object, and SetIndex links that target's cUIScrollListBase component back to the item.
 */
using UnityEngine;

public class ListItemBase
{
    public ListItemBase Prev;
    public ListItemBase Next;

    public ListItemBase()
    {
        Prev = Next = null;
    }
}

public class UIListItem : ListItemBase
{
    public int Index;
    public GameObject Target;

    public UIListItem()
    {
        Index = -1;
        Target = null;
    }

    public void SetIndex(int index)
    {
        // The back-link is written only when the index changes, so repeated calls with the same
        // index do nothing.
        if (Index != index)
        {
            Index = index;

            if (Target != null)
            {                
                var listBase = Target.GetComponent<cUIScrollListBase>();
                listBase.ListItem = this;
            }
        }
    }
}

public class cUIScrollListBase : MonoBehaviour
{
    public UIListItem ListItem = null;
}
