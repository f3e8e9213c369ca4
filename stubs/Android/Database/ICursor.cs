// Stand-in for Android.Database.ICursor (Mono.Android): the rows a query returns, with the
// columns asked for.
using System;
using System.Collections.Generic;

namespace Android.Database
{
    public interface ICursor
    {
        int Count { get; }
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
    }

    class RowCursor : ICursor
    {
        readonly string[] _columns;
        readonly List<object[]> _rows;
        int _position = -1;

        public RowCursor(string[] columns, List<object[]> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public int Count => _rows.Count;

        public bool MoveToPosition(int position)
        {
            _position = Math.Max(-1, Math.Min(position, _rows.Count));
            return _position >= 0 && _position < _rows.Count;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

        /// <summary>
        /// Outside a row this throws ArgumentOutOfRangeException, where Android throws
        /// CursorIndexOutOfBoundsException.
        /// </summary>
        public int GetInt(int columnIndex) => Convert.ToInt32(_rows[_position][columnIndex]);
    }
}
