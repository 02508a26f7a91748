/*
 * Reads the next value of a named Firebird generator for any of three database contexts, each
 * typed extension forwarding to one shared core.
 */
using System.Linq;
using VelbeLor.FModels;
using VelbeLor.KsefModels;
using VelbeLor.R3Models;
namespace VelbeLor.Helpers
{
    public static class DbExtensions
    {
        public sealed class IdResult
        {
            public int Id { get; set; }
        }

        private static int NextValueForCore(System.Data.Entity.DbContext context, string genName)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));
            if (string.IsNullOrWhiteSpace(genName)) throw new System.ArgumentException("genName is empty.", nameof(genName));
            // The name is concatenated into the SQL text, so only identifier characters are
            // accepted; a quoted name or one with spaces is rejected.
            if (!System.Text.RegularExpressions.Regex.IsMatch(genName, @"^[A-Za-z_][A-Za-z0-9_$]*$"))
                throw new System.ArgumentException("genName is not a valid generator name.", nameof(genName));

            // RDB$DATABASE always has one row, so First() gets the single value aliased Id into
            // IdResult.
            var sql = "SELECT NEXT VALUE FOR " + genName + " AS Id FROM RDB$DATABASE";

            return context.Database.SqlQuery<IdResult>(sql).First().Id;
        }

        public static int NextValueForKsef(this KsefDbContext context, string genName)
            => NextValueForCore(context, genName);

        public static int NextValueFor(this FDbContext context, string genName)
            => NextValueForCore(context, genName);

        public static int NextValueForR3(this R3DbContext context, string genName)
            => NextValueForCore(context, genName);
    }
}
