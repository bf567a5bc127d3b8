/*
 * Null-tolerant helpers over collections and sequences: emptiness checks, swapping null for empty
 * or empty for null, guarded adds and iteration, chunking, iteration that reports progress,
 * merging two sorted sequences, and conversion into the project's concurrent and read-only
 * collection types. The typed HasItems overloads use a Count, Length or IsEmpty test, so they
 * avoid the Any call the IEnumerable overload makes. Several helpers call HasItems and rely on
 * overload resolution to pick the typed version. No member keeps state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.DataModels.Abstract;

namespace Common.MVVM.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A null source counts as empty instead of throwing.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();

        /// <summary>
        /// The compiler picks this overload only when the static type matches none of the more
        /// specific overloads below.
        /// </summary>
        public static bool HasItems<T>(this IEnumerable<T> source) => source != null && source.Any();

        public static bool HasItems<T>(this T[] source) => source != null && source.Length > 0;

        public static bool HasItems<T>(this ICollection<T> source) => source != null && source.Count > 0;

        /// <summary>
        /// source?.Count &gt; 0 is a lifted comparison: a null source gives a null Count, and the
        /// comparison yields false, the same result as the explicit null checks.
        /// </summary>
        public static bool HasItems<T>(this List<T> source) => source?.Count > 0;

        public static bool HasItems<TKey, TValue>(this Dictionary<TKey, TValue> source) => source?.Count > 0;

        public static bool HasItems<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> source) => source?.Count > 0;

        public static bool HasItems<T>(this ObservableCollection<T> source) => source?.Count > 0;

        public static bool HasItems<T>(this IReadOnlyCollection<T> source) => source != null && source.Count > 0;

        /// <summary>
        /// A null set gives null from ?., and null == false is false, so a null set and an empty
        /// set both report no items.
        /// </summary>
        public static bool HasItems<T>(this ConcurrentHashSet<T> source) => source?.IsEmpty == false;

        public static List<T> OrEmptyIfNull<T>(this List<T> source) => source ?? new List<T>();

        /// <summary>
        /// Returns the same instance when it has items; both an empty collection and a null one
        /// become null.
        /// </summary>
        public static ICollection<T> OrNullIfEmpty<T>(this ICollection<T> source) => source.HasItems() ? source : null;

        public static List<T> OrNullIfEmpty<T>(this List<T> source) => source.HasItems() ? source : null;

        /// <summary>
        /// ToList always builds a new list, even when the source already is one.
        /// </summary>
        public static List<T> ToListNullSafe<T>(this IEnumerable<T> source) => source?.ToList() ?? new List<T>();

        public static void AddIfNotNull<T>(this IList<T> source, T item)
        {
            // A null item is dropped silently, and a null list makes the call do nothing.
            if (source != null && item != null) source.Add(item);
        }

        public static void AddRangeIfNotNull<T>(this List<T> source, IEnumerable<T> items)
        {
            if (source != null && items != null) source.AddRange(items);
        }

        public static void AddIfNotNull<T>(this HashSet<T> source, T item)
        {
            if (source != null && item != null) source.Add(item);
        }

        /// <summary>
        /// Unlike AddRangeIfNotNull, this has no guards: a null items argument throws at the
        /// foreach, and a null source throws on the first Add.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> source, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                source.Add(item);
            }
        }

        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source) => source ?? Enumerable.Empty<T>();

        /// <summary>
        /// When the source is null, the returned Array.Empty instance is fixed-size, so Add on it
        /// throws NotSupportedException.
        /// </summary>
        public static IList<T> OrEmptyIfNull<T>(this IList<T> source) => source ?? Array.Empty<T>();

        public static void ForEachNullSafe<T>(this List<T> source, Action<T> action)
        {
            if (action == null) return;
            // List.ForEach hands every element to the action, including null ones, while the
            // read-only overload below skips null elements.
            if (source.HasItems()) source.ForEach(action);
        }

        public static void ForEachNullSafe<T>(this IReadOnlyCollection<T> source, Action<T> action)
        {
            if (action == null) return;
            if (source.HasItems())
                foreach (T t in source)
                {
                    if (t != null) action(t);
                }
        }

        public static List<T> ToSingleItemList<T>(this T source) => new List<T>(1) { source };

        /// <summary>
        /// The result is true when the counts are equal and first has no element missing from
        /// second under default equality; both arguments must be non-null because Count is read on
        /// each.
        /// </summary>
        public static bool UnorderedSequenceEqual<T>(this ICollection<T> first, ICollection<T> second) =>
            first.Count == second.Count && !first.Except(second).Any();

        public static IEnumerable<IEnumerable<TSource>> ChunkBy<TSource>(this IEnumerable<TSource> source,
            int chunkSize)
        {
            // This is an iterator, so the null check and every chunk are evaluated only as the
            // caller enumerates.
            if (source == null)
                yield break;

            // Each pass calls Any and Take on a Skip chain that grows over the original source, so
            // the source is enumerated again for each chunk, and each chunk is itself a deferred
            // query. Example: 5 items with chunkSize 2 give chunks of 2, 2 and 1.
            while (source.Any())
            {
                yield return source.Take(chunkSize);
                source = source.Skip(chunkSize);
            }
        }

        public static IEnumerable<T> WithProgressReporting<T>(this IEnumerable<T> source,
            ProgressReporter progressReporter, System.Threading.CancellationToken token)
        {
            // Because the body is an iterator, this throws on the first MoveNext, not when the
            // method is called.
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            foreach (var item in source)
            {
                // Cancellation is checked before each item is handed out, so a cancelled token
                // ends the loop with OperationCanceledException.
                token.ThrowIfCancellationRequested();
                yield return item;
                // An item's progress is reported only when the caller asks for the next item. The
                // last item is counted on the final MoveNext, and a loop abandoned early leaves
                // the current item uncounted.
                progressReporter?.ReportProgress(1);
            }
        }

        /// <summary>
        ///     Merges two ordered sequences.
        /// </summary>
        /// <typeparam name="T">Type of the elements in the sequences.</typeparam>
        /// <param name="collection1">First sequence to merge.</param>
        /// <param name="collection2">Second sequence to merge.</param>
        /// <param name="comparer">The interface that compares two instances.</param>
        /// <returns>Elements from the two sequences ordered by a comparer.</returns>
        public static IEnumerable<T> MergeOrderedCollections<T>(this IEnumerable<T> collection1,
            IEnumerable<T> collection2, IComparer<T> comparer)
        {
            using (var enumerator1 = collection1.GetEnumerator())
            {
                using (var enumerator2 = collection2.GetEnumerator())
                {
                    // Both inputs must already be sorted by comparer, and only then is the output
                    // sorted. Example: [1, 3] and [2, 3] give 1, 2, then 3 from the second input,
                    // then 3 from the first.
                    var isMoveNext1 = enumerator1.MoveNext();
                    var isMoveNext2 = enumerator2.MoveNext();

                    do
                    {
                        // Items from the first sequence are yielded while they sort strictly
                        // lower, or once the second sequence is exhausted. On ties the second
                        // sequence goes first. The flags are checked first, so Current is never
                        // read on an exhausted enumerator.
                        while (isMoveNext1 && (!isMoveNext2 || comparer.Compare(enumerator1.Current, enumerator2.Current) < 0))
                        {
                            yield return enumerator1.Current;
                            isMoveNext1 = enumerator1.MoveNext();
                        }

                        if (isMoveNext2)
                            yield return enumerator2.Current;

                        // This runs on every pass, even after the second enumerator has reported
                        // false. The loop ends only when both flags are false, and two empty
                        // inputs run the body once and yield nothing.
                        isMoveNext2 = enumerator2.MoveNext();
                    } while (isMoveNext1 || isMoveNext2);
                }
            }
        }

        /// <summary>
        /// Where throws ArgumentNullException for a null collection; only null elements are
        /// filtered out.
        /// </summary>
        public static IEnumerable<T> SkipIfNull<T>(this IEnumerable<T> collection) => collection.Where(x => x != null);

        public static ConcurrentList<T> ToConcurrentList<T>(this IEnumerable<T> collection) =>
            new ConcurrentList<T>(collection);

        public static ExtendedReadOnlyCollection<T> ToExtendedReadOnly<T>(this IEnumerable<T> collection) =>
            new ExtendedReadOnlyCollection<T>(collection);
    }
}
