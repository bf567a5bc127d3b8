namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// Represents a Priority Queue item
    /// </summary>
    /// <typeparam name="T">Item data type</typeparam>
    public class PriorityQueueItem<T>
    {
        #region Fields

        private readonly T _itemData;
        /// <summary>
        /// Becomes true on the first read of ItemData; this class never sets it back to false.
        /// </summary>
        private volatile bool _isDataUsed;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets high priority
        /// </summary>
        public int Priority { get; internal set; }

        /// <summary>
        /// Gets item data
        /// </summary>
        public T ItemData => GetData();

        /// <summary>
        /// Gets value showing whether the data item was worked out
        /// </summary>
        public bool IsDataUsed => _isDataUsed;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="priority">Priority</param>
        /// <param name="data">Data stored with the priority</param>
        public PriorityQueueItem(int priority, T data)
        {
            Priority = priority;
            _itemData = data;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets item data
        /// </summary>
        private T GetData()
        {
            // Reading ItemData, even only to inspect it, marks the item as used.
            _isDataUsed = true;
            return _itemData;
        }

        #endregion
    }
}
