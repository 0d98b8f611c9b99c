/*
 * Declares bit-flag comparison conditions and the contracts for entities that are found by id or
 * tag.
 */
namespace SuccessAlgoritmFilters
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Less 1, Equals 2 and Greater 4 are single bits; LessEquals 3, NotEquals 5 and GreaterEquals
	/// 6 are ORs of two.
	/// </summary>
	public enum ComparisonCondition :
		uint
	{
		Less = 0x1,

		LessEquals = 0x3,

		Equals = 0x2,

		NotEquals = 0x5,

		GreaterEquals = 0x6,

		Greater = 0x4
	}

	public interface IFilterEntitySource<TEntityId, TEntityTag>
		where TEntityId : IComparable
	{
		IFilterEntity<TEntityId, TEntityTag> EntityForId(TEntityId enityId);

		ICollection<IFilterEntity<TEntityId, TEntityTag>> EntitiesWithTag(TEntityTag tag);
	}

	public interface IFilterEntity<TEntityId, TEntityTag>
		where TEntityId : IComparable
	{
		TEntityId EntityId { get; }

		bool HasTag(TEntityTag tag);

		bool HasTagsFromEntity(IFilterEntity<TEntityId, TEntityTag> other);

		uint Order { get; }

		float Value { get; }
	}
}
