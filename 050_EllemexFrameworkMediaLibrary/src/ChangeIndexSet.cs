using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ellemex.Framework.MediaLibrary
{
	// Special data structure for dealing with changed index sets. More effecient in space than a set.
	internal class ChangeIndexSet
	{
		#region internal methods
		// Internal constants
		const Int64 invalid = -1;
		/// <summary>
		/// Serialized form is "P:" then "start-end," pairs, then "S:" then "single," items, e.g.
		/// "P:3-6,S:9,".
		/// </summary>
		const string startPairsChar = "P";
		const string startSinglesChar = "S";

		#region Adjaceny info classes
		/// <summary>
		/// IndexIsAtFront means the index is one before a pair's start, IndexIsAtBack means it
		/// equals a pair's exclusive end.
		/// </summary>
		private enum Adjacency { None, IndexIsInside, IndexIsAtFront, IndexIsAtBack, FrontAndBack };
		private class AdjacencyInfo
		{
			public Adjacency adjacency;
			public Int64 startOfPairAtBackOfIndex           = invalid;
			public Int64 startOfPairInFrontOfIndex = invalid;
		}
		#endregion

		#region Object hierarchy
		// ChangeIndexSet consists of start pairs (start-end) and single items
		private StartEndPairs startEndPairs = new StartEndPairs();
		/// <summary>
		/// A run of consecutive indexes is kept as one pair, an isolated index as a single; an
		/// index is never in both.
		/// </summary>
		SortedSet<Int64> singleIndexes = new SortedSet<Int64>();

		#endregion

		#region  externally used methods
		public void Add(Int64 index)
		{
			// A true result means the index was inside a pair or merged into one, so the singles
			// are left alone.
			if (startEndPairs.Add(index) == false) // if false, then the add was not within a pair, so add it here too if necessary
			{
				bool preIndexAvailable = singleIndexes.Contains(index - 1);  // index does not belong to any startEndPair, so check the singles for a match
				bool postIndexAvailable = singleIndexes.Contains(index + 1);
				if (postIndexAvailable && preIndexAvailable) // a new pair, go from (index-1) to (index+1) and delete both singles
				{
					// Pair ends are exclusive, so singles 4 and 6 with new index 5 become the pair
					// 4-7.
					startEndPairs.AddStartEndPairFromSingles(index - 1, index + 2);
					singleIndexes.Remove(index - 1);
					singleIndexes.Remove(index + 1);
				}
				else if (preIndexAvailable) // there is a single one index before, delete the single index and start a pair here
				{
					startEndPairs.AddStartEndPairFromSingles(index - 1, index + 1);
					singleIndexes.Remove(index - 1);
				}
				else if (postIndexAvailable) // there is a single one index after, delete the single index and start a pair here
				{
					startEndPairs.AddStartEndPairFromSingles(index, index + 2);
					singleIndexes.Remove(index + 1);
				}
				else singleIndexes.Add(index);
			}
		}

		public void Delete(Int64 index)
		{
			if (startEndPairs.Delete(index) == false)
			{
				// if we are here, we did not remove the indexed from the startEndPair, so try the singles list as last resort
				singleIndexes.Remove(index);
			}
		}

		public void DeleteBelow(Int64 index)
		{
			if (Any())
			{
				// This walks every value from the minimum up to index, so the cost grows with the
				// distance, not with the count of stored items.
				for (Int64 i = Minimum.Value; i < index; i++)
					Delete(i);
			}
		}

		public void AddStartEndPair(Int64 start, Int64 end)
		{
			// A zero-length range still adds the one index; the loop below then adds nothing.
			if (start == end) Add(start);

			SwapIfWrongOrder(ref start, ref end);	

			for (Int64 i = start; i < end; i++)
				Add(i);
		}

		public void DeleteStartEndPair(Int64 start, Int64 end)
		{
			if (start == end) Delete(start);
			SwapIfWrongOrder(ref start, ref end);
			// Deleting from the top down means each step only trims a pair's end and never splits
			// it.
			for (Int64 i = end-1; i >= start; i--)
				Delete(i);
		}

		public bool Contains(Int64 index)
		{
			return startEndPairs.Contains(index) || singleIndexes.Contains(index);
		}

		public void Clear()
		{
			startEndPairs.Clear();
			singleIndexes.Clear();
		}

		public string Serialize()
		{
			// Singles have no '-' in them, which lets Deserialize tell the two sections apart by
			// the letter markers alone.
			string ser = startPairsChar + ":" + startEndPairs.Serialize();
			ser += (startSinglesChar + ":" + SerializeSingles());
			return ser;
		}

		public void Deserialize(string s)
		{
			Clear();
			// Splitting on both ',' and ':' turns "P:3-6,S:9," into P, 3-6, S, 9 and empty parts,
			// which are skipped.
			string[] numbers = s.Split(",:".ToCharArray());
			// Numbers before any marker are read as pairs.
			bool pairSection = true;
			foreach (string sss in numbers)
			{
				if (string.IsNullOrWhiteSpace(sss)) continue;
				if (sss == startPairsChar) pairSection = true;
				else if (sss == startSinglesChar) pairSection = false;
				else
				{
					if (pairSection)
						startEndPairs.DeserializePart(sss);
					else
						singleIndexes.Add(Int64.Parse(sss, CultureInfo.InvariantCulture));
				}
			}
		}
		#endregion
		#region externally used properties
		public Int64? Minimum
		{
			get
			{
				Int64? result = null;
				if (singleIndexes.Any() && startEndPairs.Any())
					result = Math.Min(singleIndexes.First(), startEndPairs.Minimum.Value); // both valid, select the smaller of the two mins
				else if (singleIndexes.Any())
					result = singleIndexes.First(); // only singles valid, use that
				else if (startEndPairs.Any())
					result = startEndPairs.Minimum; // only start-end-pairs, use that
				return result;
			}
		}

		public bool Any()
		{
			return startEndPairs.Any() || singleIndexes.Any();
		}

		public IEnumerable<Tuple<Int64, Int64>> GetAsPairs()
		{
			// build a list with both
			List<Tuple<Int64, Int64>> result = new List<Tuple<long, long>>();
			startEndPairs.AddPairsToList(result);
			foreach (Int64 single in singleIndexes)
				result.Add(new Tuple<long, long>(single, single + 1));
			return result;
		}
		#endregion

		public override string ToString()
		{
			return Serialize();
		}

		internal int CountOfPairs
		{
			get { return startEndPairs.Count; }
		}

		internal int CountOfSingles
		{
			get { return singleIndexes.Count; }
		}

		private static void SwapIfWrongOrder(ref Int64 start, ref Int64 end)
		{
			if (start > end)
			{
				Int64 temp = start;
				start = end;
				end = temp;
			}
		}

		private string SerializeSingles()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Int64 single in singleIndexes)
			{
				sb.Append(single.ToString(CultureInfo.InvariantCulture));
				sb.Append(',');
			}
			return sb.ToString();
		}
		#endregion

		#region internal classes

		// A class to hold a single collection of start-end pairs, essentially the same as ChangeIndexSet,
		// only implemented as a dictionary with the first member key, the second member value (the end).
		private class StartEndPairs
		{
			#region internal used methods
			internal bool Add(Int64 index)
			{
				AdjacencyInfo adjacency = GetAdjacency(index);
				bool check = adjacency.adjacency != Adjacency.None;
				if (adjacency.adjacency != Adjacency.None && adjacency.adjacency != Adjacency.IndexIsInside)
				{
					if (adjacency.adjacency == Adjacency.IndexIsAtFront) // similar to "back", just add a new dict element, remove others
					{
						// The pair moves its start back by one: key index replaces the old start
						// key and keeps its end.
						startEnd[index] = startEnd[adjacency.startOfPairAtBackOfIndex];
						startEnd.Remove(adjacency.startOfPairAtBackOfIndex);
					}
					else if (adjacency.adjacency == Adjacency.IndexIsAtBack) // we were already adjacent to previous operations, simply increment last adjaceny end (delay some management computing)
						startEnd[adjacency.startOfPairInFrontOfIndex] ++;
					else if (adjacency.adjacency == Adjacency.FrontAndBack)
					{
						// Index fills the gap between two pairs, so the front pair takes the back
						// pair's end and the back pair is dropped.
						startEnd[adjacency.startOfPairInFrontOfIndex] = startEnd[adjacency.startOfPairAtBackOfIndex];
						startEnd.Remove(adjacency.startOfPairAtBackOfIndex);
					}
				}
				return check;
			}

			internal bool Delete(Int64 index)
			{
				AdjacencyInfo adjacency = GetAdjacency(index);
				if (adjacency.adjacency == Adjacency.IndexIsInside) // if not, there is nothing to delete
				{
					if (index == adjacency.startOfPairInFrontOfIndex) // it's at the beginning, possibly also at the end
					{
						// With an exclusive end, end == index + 1 means the pair holds only this
						// index.
						if (startEnd[index] == index + 1) // it's a pair with one element
						{
							startEnd.Remove(adjacency.startOfPairInFrontOfIndex);
						}
						else
						{
							startEnd[index + 1] = startEnd[adjacency.startOfPairInFrontOfIndex];
							startEnd.Remove(adjacency.startOfPairInFrontOfIndex);
						}
					}
					else if (index == startEnd[adjacency.startOfPairInFrontOfIndex] - 1) // it' at the back of the pair, but not at the front
					{ // simply reduce the end of the pair
						// Setting the exclusive end to index drops the last element.
						startEnd[adjacency.startOfPairInFrontOfIndex] = index;
					}
					else
					{ // the index is somewhere in the middle of the pair, add a second pair
						// A middle delete splits the pair: 3-8 minus 5 becomes 3-5 and 6-8.
						startEnd[index + 1] = startEnd[adjacency.startOfPairInFrontOfIndex]; // new pair starts at index+1 and has the end of the previous pair
						startEnd[adjacency.startOfPairInFrontOfIndex] = index; // and the old pair stops at index
					}
				}
				return adjacency.adjacency == Adjacency.IndexIsInside;
			}

			internal bool Contains(Int64 index)
			{
				AdjacencyInfo adjacency = GetAdjacency(index);
				return adjacency.adjacency == Adjacency.IndexIsInside;
			}

			internal void Clear()
			{
				startEnd.Clear();
			}

			internal string Serialize()
			{
				StringBuilder sb = new StringBuilder();
				foreach (var key in startEnd.Keys)
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0}-{1},", key, startEnd[key]);
				return sb.ToString();
			}

			internal void DeserializePart(string s)
			{
				string[] pair = s.Split('-');
				// Expects "start-end"; negative values would add more '-' parts and parse wrongly.
				Int64 key = Int64.Parse(pair[0], CultureInfo.InvariantCulture);
				Int64 val = Int64.Parse(pair[1], CultureInfo.InvariantCulture);
				startEnd[key] = val;
			}

			internal void AddPairsToList(List<Tuple<long, long>> pairs)
			{
				foreach (var key in startEnd.Keys)
					pairs.Add(new Tuple<long, long>(key, startEnd[key]));
			}

			internal void AddStartEndPairFromSingles(Int64 start, Int64 end)
			{
				AdjacencyInfo adjacencyStart = GetAdjacency(start);
				AdjacencyInfo adjacencyEnd = GetAdjacency(end - 1);
				// Start and end must each either touch no pair or sit right at an existing pair's
				// edge; any other overlap throws.
				if (adjacencyStart.adjacency == Adjacency.None && adjacencyEnd.adjacency == Adjacency.None)
					startEnd[start] = end;
				else if (adjacencyStart.adjacency == Adjacency.IndexIsAtBack && adjacencyEnd.adjacency == Adjacency.None)
					startEnd[adjacencyStart.startOfPairInFrontOfIndex] = end;
				else if (adjacencyStart.adjacency == Adjacency.None && adjacencyEnd.adjacency == Adjacency.IndexIsAtFront)
				{
					startEnd[start] = startEnd[adjacencyEnd.startOfPairAtBackOfIndex];
					startEnd.Remove(adjacencyEnd.startOfPairAtBackOfIndex);
				}
				else if (adjacencyStart.adjacency == Adjacency.IndexIsAtBack && adjacencyEnd.adjacency == Adjacency.IndexIsAtFront)
				{
					startEnd[adjacencyStart.startOfPairInFrontOfIndex] = startEnd[adjacencyEnd.startOfPairAtBackOfIndex];
					startEnd.Remove(adjacencyEnd.startOfPairAtBackOfIndex);
				}
				else throw new MediaLibraryException("AddStartEndPairFromSingles");
			}
			#endregion

			#region private methods
			private AdjacencyInfo GetAdjacency(Int64 index)
			{
				int i = 1;
				AdjacencyInfo result = new AdjacencyInfo();
				foreach (var pair in startEnd)
				{
					// The test covers one before the start through the exclusive end, so adjacency
					// on both sides is found.
					if (index >= pair.Key - 1 && index < pair.Value + 1) 
					{
						// (pair.Key-1) == index is adjacency at the beginning, but can't be inside, also the order of if's matters,
						// otherwise we skip the first or last index of a pair
						// index == startEnd[pair.Key] for adjaceny at the end of pair
						// otherwise index needs to be in the middle somewhere

						if (index == pair.Key - 1) // precedes the item
						{
							// Pairs are visited in ascending order, so a pair that ends at index
							// is always seen before one that starts right after it.
							if (result.adjacency == Adjacency.IndexIsAtBack) // preceded the previous, so if that was "back", this becomes "before and after"
								result.adjacency = Adjacency.FrontAndBack;
							else
								result.adjacency = Adjacency.IndexIsAtFront;
							result.startOfPairAtBackOfIndex = pair.Key;
						}
						else if (index == startEnd[pair.Key])
						{
							result.startOfPairInFrontOfIndex = pair.Key;
							result.adjacency = Adjacency.IndexIsAtBack;
						}
						else
						{
							result.startOfPairInFrontOfIndex = pair.Key;
							result.adjacency = Adjacency.IndexIsInside;
						}
						// The loop stops after the second matching pair, since an index can touch
						// at most two pairs.
						if (i == 1) i--;
						else if (i == 0) break;
					}
				}
				return result;
			}
			#endregion
			#region externally used properties
			internal bool Any()
			{
				return startEnd.Any();
			}

			internal Int64? Minimum
			{
				get
				{
					return startEnd.Any() ? startEnd.First().Key : new Nullable<Int64>();
				}
			}
			internal int Count
			{
				get { return startEnd.Count; }
			}

			#endregion

			#region object hierarchy
			/// <summary>
			/// Each key is a pair's start and its value the exclusive end; pairs stay sorted by
			/// start.
			/// </summary>
			SortedDictionary<Int64, Int64> startEnd = new SortedDictionary<Int64, Int64>();
			#endregion

		}
		#endregion
	}
}
