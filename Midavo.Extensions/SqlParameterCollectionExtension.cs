/*
 * Adds parameters with null replaced by DBNull.Value, because SqlClient treats a null Value as not
 * supplied instead of sending SQL NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midavo.Extensions
{
    public static class SqlParameterCollectionExtension
    {

        public static void AddWithValueOrNull(this SqlParameterCollection collection, string param, object value)
        {
            collection.AddWithValue(param, value ?? DBNull.Value);
        }

        public static void AddWithValueOrNull(this SqlParameterCollection collection, string param, object value, ParameterDirection direction)
        {
            // Sets Direction on the parameter just added, for example Output.
            collection.AddWithValue(param, value ?? DBNull.Value).Direction = direction;
        }
    }
}
