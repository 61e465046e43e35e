using UnityEngine;
using System;

/// <summary>
/// A list that reuses its rows. Init links the rows under it that carry a cUIScrollListBase and gives
/// each its index; when the panel's position moves, as a drag of the list moves it, rows that left the
/// view go to the other end with their new index. Row i stands itemHeight * i below the panel.
/// </summary>
public class UIDraggablePanel2 : MonoBehaviour
{
    public float itemHeight = 100f;

    UIListItem head;
    UIListItem tail;
    int count;
    float startY;
    float lastY;
    Action<UIListItem, int> onChange;

    public void Init(int count, Action<UIListItem, int> onChange)
    {
        this.count = count;
        this.onChange = onChange;
        startY = lastY = transform.position.y;
        head = tail = null;
        int index = 0;
        foreach (cUIScrollListBase row in GetComponentsInChildren<cUIScrollListBase>(true))
        {
            UIListItem item = new UIListItem();
            item.Target = row.gameObject;
            item.Prev = tail;
            if (tail == null)
            {
                head = item;
            }
            else
            {
                tail.Next = item;
            }
            tail = item;
            Place(item, index++);
        }
        Layout();
    }

    // Gives the row its index, hides it past the count, and calls back when the index changed.
    void Place(UIListItem item, int index)
    {
        int old = item.Index;
        item.SetIndex(index);
        item.Target.SetActive(index < count);
        if (index != old && index < count)
        {
            onChange(item, index);
        }
    }

    void Layout()
    {
        for (UIListItem item = head; item != null; item = (UIListItem)item.Next)
        {
            Vector3 p = item.Target.transform.position;
            item.Target.transform.position = new Vector3(p.x, lastY - item.Index * itemHeight, p.z);
        }
    }

    void LateUpdate()
    {
        if (head == null || transform.position.y == lastY)
        {
            return;
        }
        lastY = transform.position.y;
        int rows = tail.Index - head.Index + 1;
        int first = Math.Max(0, Math.Min((int)Math.Floor((lastY - startY) / itemHeight), count - rows));
        while (head.Index < first)
        {
            // The top row left the view: it goes below the last one.
            UIListItem item = head;
            head = (UIListItem)item.Next;
            head.Prev = null;
            item.Next = null;
            item.Prev = tail;
            tail.Next = item;
            tail = item;
            Place(item, ((UIListItem)item.Prev).Index + 1);
        }
        while (head.Index > first)
        {
            // Moving back: the bottom row goes above the first one.
            UIListItem item = tail;
            tail = (UIListItem)item.Prev;
            tail.Next = null;
            item.Prev = null;
            item.Next = head;
            head.Prev = item;
            head = item;
            Place(item, ((UIListItem)item.Next).Index - 1);
        }
        Layout();
    }
}
