/// <summary>
/// Fixed-capacity ring-buffer queue. Push writes at tail; when the buffer is full it overwrites the
/// oldest element by moving head along with tail. Pop takes from head and clears that slot. Count
/// never exceeds the capacity, and Push on a zero-capacity queue throws because it indexes an empty
/// array.
/// </summary>
public class CircleQueue<T>
{
    private T[] data;
    private int head;
    private int tail;
    private int size;

    public CircleQueue(int cap)
    {
        this.data = new T[cap];
        this.head = 0;
        this.tail = 0;
        this.size = 0;
    }

    public int Count { get { return this.size; } }

    public void Push(T val)
    {
        this.data[this.tail] = val;
        this.tail = this.NextIndex(this.tail);
        // Example: with capacity 3 holding a, b, c and head 0, pushing d writes index 0 and moves
        // tail to 1; head is set to 1, so the queue order becomes b, c, d.
        if (this.size == this.data.Length) this.head = this.tail;
        else ++this.size;
    }

    public bool Pop(out T val)
    {
        val = default(T);
        if (this.size == 0) return false;
        val = this.data[this.head];
        // Resets the slot to default so the buffer no longer references the popped item.
        this.data[this.head] = default(T);
        this.head = this.NextIndex(this.head);
        --this.size;
        return true;
    }

    /// <summary>
    /// On an empty queue this returns default(T), which can't be told apart from a stored default
    /// value.
    /// </summary>
    public T Pop()
    {
        T val;
        this.Pop(out val);
        return val;
    }

    /// <summary>
    /// idx counts from head, wraps modulo the capacity and isn't checked against Count.
    /// </summary>
    public T this[int idx] { get { return this.data[(this.head + idx) % this.data.Length]; } }

    private int NextIndex(int idx)
    {
        if (idx + 1 >= this.data.Length) return 0;
        return idx + 1;
    }

    private int PrevIndex(int idx)
    {
        if (idx == 0)
            return this.data.Length - 1;
        return idx = idx - 1;
    }

    /// <summary>
    /// Prints every slot in storage order, including empty slots as defaults, not in queue order.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder buf = new System.Text.StringBuilder();
        buf.Append(base.ToString());
        buf.Append("{ ");
        for (int i = 0; i < this.data.Length; ++i)
        {
            if (i != 0) buf.Append(", ");
            buf.Append(this.data[i]);
        }
        buf.Append(" }");
        return buf.ToString();
    }

    /// <summary>
    /// The most recently pushed element sits one slot before tail.
    /// </summary>
    public T TailValue { get { if (this.size == 0) return default(T); return this.data[this.PrevIndex(this.tail)]; } }

    public T FrontValue { get { if (this.size == 0) return default(T); return this.data[this.head]; } }
}
