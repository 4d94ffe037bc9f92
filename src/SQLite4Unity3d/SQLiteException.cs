/*
 * Exception that carries the SQLite3 result code along with its message; the constructor is
 * protected, so outside subclasses New is how one is created.
 */
using System;
using SQLite;

namespace SQLite4Unity3d {
    public class SQLiteException : Exception {
        protected SQLiteException (SQLite3.Result r, string message) : base(message) {
            this.Result = r;
        }

        public SQLite3.Result Result { get; private set; }

        public static SQLiteException New (SQLite3.Result r, string message) {
            return new SQLiteException (r, message);
        }
    }
}
