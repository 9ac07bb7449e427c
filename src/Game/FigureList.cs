/*
 * Holds a list of read-only figures that can be built from an array, a sequence or search results.
 * It can narrow them by a scope pattern relative to a reference figure and order them by distance
 * or health ratio. GetFigures filters first, then sorts. GetFigure returns the first result, or
 * null when nothing remains.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class FigureList : List<IReadOnlyFigureModel>
	{
		public FigureList(params IReadOnlyFigureModel[] values)
		{
			foreach (var value in values)
				this.Add(value);
		}

		public FigureList( IEnumerable<IReadOnlyFigureModel> list )
		{
			this.AddRange(list);
		}

		/// <summary>
		/// Keeps only each search result's Figure and drops the rest of its data.
		/// </summary>
		public FigureList( IEnumerable<AroundSearchData> list )
		{
			foreach (var searchData in list)
				this.Add(searchData.Figure);
		}

		/// <summary>
		/// Returns this same instance, not a copy, so changes made through it change this list.
		/// </summary>
		public List<IReadOnlyFigureModel> ToList => this;

		/// <summary>
		/// True only when at least one figure is held.
		/// </summary>
		public bool IsValid => 0 < this.Count;

		public void Set( IEnumerable<IReadOnlyFigureModel> list )
		{
			this.Clear();
			this.AddRange(list);
		}

		public IEnumerable<IReadOnlyFigureModel> GetFigures( IReadOnlyFigureModel figure,
														  string scopePatternId,
														  ScopeSortType sortType = ScopeSortType.NoneScopeSortType )
		{
			// Filter and Sort build deferred LINQ queries, so the list is read only when the
			// result is enumerated.
			var list = this as IEnumerable<IReadOnlyFigureModel>;

			if (!string.IsNullOrEmpty(scopePatternId))
				list = FigureList.Filter(list, figure, scopePatternId);

			if (sortType != ScopeSortType.NoneScopeSortType)
				list = FigureList.Sort(list, figure, sortType);

			return list;
		}

		public IReadOnlyFigureModel GetFigure( IReadOnlyFigureModel figure,
											   ScopeSortType sortType,
											   string scopePatternId = "" )
		{
			var list = this.GetFigures(figure, scopePatternId, sortType);

			// Count() enumerates the whole query and First() runs it again, so filtering and
			// sorting happen twice.
			if (0 == list.Count())
				return null;

			return list.First();
		}

		//■■■■■■■■■■■■■■■■■■■■
		//Sort
		//■■■■■■■■■■■■■■■■■■■■

		public static IEnumerable<IReadOnlyFigureModel> Sort( IEnumerable<IReadOnlyFigureModel> list,
															  IReadOnlyFigureModel figure,
															  ScopeSortType sortType )
		{
			// An empty sequence returns here before figure.Position is read, so even an
			// unsupported sortType does not throw.
			if (0 == list.Count())
				return list;

			switch (sortType)
			{
				case ScopeSortType.NearDist: return FigureList.SortByNearDistance(list, figure.Position);
				case ScopeSortType.FarDist: return FigureList.SortByFarDistance(list, figure.Position);
				case ScopeSortType.LowHealth: return FigureList.SortByLowHealth(list);
				case ScopeSortType.HighHealth: return FigureList.SortByHighHealth(list);
				// NoneScopeSortType lands here when Sort is called directly, because only
				// GetFigures skips it.
				default: throw new System.Exception(string.Format("Unsupported ScopeSortType. ScopeSortType: {0}", sortType));
			}
		}

		/// <summary>
		/// Each candidate decides the match from the pattern id and the reference figure's Id.
		/// </summary>
		public static IEnumerable<IReadOnlyFigureModel> Filter( IEnumerable<IReadOnlyFigureModel> list,
																IReadOnlyFigureModel figure,
																string scopePatternId )
			=> list.Where(f => f.MatchScopePattern(scopePatternId, figure.Id));

		/// <summary>
		/// OrderBy is stable, so figures at equal distance keep their list order.
		/// </summary>
		public static IEnumerable<IReadOnlyFigureModel> SortByNearDistance( IEnumerable<IReadOnlyFigureModel> list,
																			IReadOnlyQuabetroVector3 pos )
			=> list.OrderBy(figure => pos.Distance(figure.Position));

		public static IEnumerable<IReadOnlyFigureModel> SortByFarDistance( IEnumerable<IReadOnlyFigureModel> list,
																		   IReadOnlyQuabetroVector3 pos )
			=> list.OrderByDescending(figure => pos.Distance(figure.Position));

		public static IEnumerable<IReadOnlyFigureModel> SortByLowHealth( IEnumerable<IReadOnlyFigureModel> list )
			=> list.OrderBy(figure => figure.HealthGauge.ValueRatio);

		public static IEnumerable<IReadOnlyFigureModel> SortByHighHealth( IEnumerable<IReadOnlyFigureModel> list )
			=> list.OrderByDescending(figure => figure.HealthGauge.ValueRatio);
	}
}
