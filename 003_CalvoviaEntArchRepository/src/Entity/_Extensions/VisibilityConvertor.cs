/*
 * Converts three enums to and from their string forms. Visibility uses the enum member names
 * directly. ConstraintType and IssueStatus map members to fixed EA-formatted labels, such as
 * "Post-condition" or "No Action", through a private dictionary that serves both directions.
 */
using System.Collections.Generic;

namespace Calvovia.EntArch.Repository.Entity._Extensions
{
    public static class VisibilityConvertor
    {
        /// <summary>
        /// Gives the bare member name, which FromName parses back regardless of case.
        /// </summary>
        public static string ToName(this Visibility visibility) => visibility.ToString();

        public static Visibility FromName(this string? name)
        {
            // A missing or empty name defaults to Public instead of failing.
            if (string.IsNullOrEmpty(name)) return Visibility.Public;
            // Matching ignores case, so "public" and "PUBLIC" both parse; Enum.TryParse also
            // accepts numeric text and comma-joined names.
            if (Enum.TryParse(name, ignoreCase: true, out Visibility visibility))
                return visibility;
            
            throw new ArgumentException("Invalid name '" + name + "' for Visibility", nameof(name));
        }

        /// <summary>
        /// Returns the char whose code equals the member's numeric value, so the enum's defined
        /// values decide which character appears.
        /// </summary>
        public static char ToChar(this Visibility visibility) => (char)visibility;
    }

    /// <summary>
    /// Converts strings to enum for EA-formatted strings
    /// </summary>
    public static class ConstraintTypeConvertor
    {
        private static readonly Dictionary<ConstraintType, string> _stringValues = new()
        {
            { ConstraintType.Invariant, "Invariant" },
            { ConstraintType.PostCondition, "Post-condition" },
            { ConstraintType.PreCondition, "Pre-condition" },
            { ConstraintType.Process, "Process" },
            { ConstraintType.OCL, "OCL" }
        };

        /// <summary>
        /// A member missing from the dictionary falls back to its enum name, so ToName never
        /// throws.
        /// </summary>
        public static string ToName(this ConstraintType type) => _stringValues.TryGetValue(type, out var name) ? name : type.ToString();

        public static ConstraintType FromName(string? name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Constraint type '" + name + "' is null", nameof(name));

            foreach (var kvp in _stringValues)
            {
                // Comparison is exact and case-sensitive: "Pre-condition" maps to PreCondition,
                // but "pre-condition" or the enum name "PreCondition" falls through to the
                // exception.
                if (kvp.Value == name) return kvp.Key;
            }

            throw new ArgumentException("Invalid name '" + name + "' for Constraint type", nameof(name));
        }
    }

    /// <summary>
    /// Converts strings to enum for EA-formatted strings
    /// </summary>
    public static class IssueStatusConvertor
    {
        private static readonly Dictionary<IssueStatus, string> _stringValues = new()
        {
            { IssueStatus.Active, "Active" },
            { IssueStatus.Complete, "Complete" },
            { IssueStatus.Deferred, "Deferred" },
            { IssueStatus.New, "New" },
            { IssueStatus.NoAction, "No Action" },
            { IssueStatus.Paused, "Paused" },
            { IssueStatus.Merged, "Merged" },
            { IssueStatus.Rejected, "Rejected" },
            { IssueStatus.Rework, "Rework" },
            { IssueStatus.Verified, "Verified" },
        };

        public static string ToName(this IssueStatus type) => _stringValues.TryGetValue(type, out var name) ? name : type.ToString();

        public static IssueStatus FromName(string? name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Constraint type '" + name + "' is null", nameof(name));

            foreach (var kvp in _stringValues)
            {
                // Exact match against the labels, so "No Action" maps to NoAction while the enum
                // name "NoAction" is rejected.
                if (kvp.Value == name) return kvp.Key;
            }

            throw new ArgumentException("Invalid name '" + name + "' for Constraint type", nameof(name));
        }
    }
}
