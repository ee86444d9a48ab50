/// <summary>
/// Keeps a fixed-size history in which index 0 holds the most recently added item: Add shifts every
/// element one slot toward the end, discarding the last, then writes the new item at 0. For
/// capacity 3 holding [a, b, c], Add(d) leaves [d, a, b]. A capacity below 2 throws.
/// </summary>
public class CircularBuffer <T>
{
    public T[] items { get; protected set; }
    public int capacity { get; protected set; }

    public CircularBuffer(int capacity)
    {
        if (capacity < 2)
        {
            throw new System.Exception("Circular Buffer capacity must be at least 2");
        }
        items = new T[capacity];
        this.capacity = capacity;
    }

    public void Add(T item)
    {
        Advance();
        items[0] = item;
    }

    /// <summary>
    /// Sets each element to their default values (0, false, NaN, nil, etc).
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < capacity; i++)
        {
            items[i] = default;
        }
    }
    public void Clear(T cleanItem)
    {
        for (int i = 0; i < capacity; i++)
        {
            items[i] = cleanItem;
        }
    }

    private void Advance()
    {
        for (int i = capacity - 1; i > 0; i--)
        {
            items[i] = items[i - 1];
        }
    }
}
