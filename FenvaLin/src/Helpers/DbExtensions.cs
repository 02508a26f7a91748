/*
 * Reads the next value of a named Firebird sequence through EF Core raw SQL, with one identical
 * method per context type. Because the name is joined into the SQL text, CheckGeneratorName admits
 * only ASCII letters, digits, '_' and '$'.
 */
using Microsoft.EntityFrameworkCore;
using FenvaLin.FModels;
using FenvaLin.KsefModels;
using FenvaLin.R3Models;
using System;
using System.Linq;

namespace FenvaLin.Helpers
{
    public static class DbExtensions
    {
        public static int NextValueForKsef(this KsefDbContext context, string genName)
        {
            var sql = "SELECT NEXT VALUE FOR " + CheckGeneratorName(genName) + " AS Id FROM RDB$DATABASE";
            return context.Set<IdResult>().FromSqlRaw(sql).AsEnumerable().First().Id;
        }
        public static int NextValueFor(this FDbContext context, string genName)
        {
            var sql = "SELECT NEXT VALUE FOR " + CheckGeneratorName(genName) + " AS Id FROM RDB$DATABASE";
            return context.Set<IdResult>().FromSqlRaw(sql).AsEnumerable().First().Id;
        }
        public static int NextValueForR3(this R3DbContext context, string genName)
        {
            var sql = "SELECT NEXT VALUE FOR " + CheckGeneratorName(genName) + " AS Id FROM RDB$DATABASE";
            return context.Set<IdResult>().FromSqlRaw(sql).AsEnumerable().First().Id;
        }

        private static string CheckGeneratorName(string genName)
        {
            // Null or empty names are rejected too. For example, GEN_ID$1 passes, while a name
            // holding a space or a quote throws ArgumentException.
            if (string.IsNullOrEmpty(genName) || !genName.All(c => char.IsAsciiLetterOrDigit(c) || c == '_' || c == '$'))
                throw new ArgumentException("Invalid generator name.", nameof(genName));
            return genName;
        }

        /// <summary>
        /// Set&lt;IdResult&gt;() needs this keyless type in each context's model, and the query's
        /// Id column maps onto it.
        /// </summary>
        [Keyless]
        public class IdResult { public int Id { get; set; } }
    }

}
