/*
 * Tests GlobalConfig_GroupsForEntities against a fixture of eight lines in two trees. They cover
 * building roots and descendants, rejecting bad parents, path strings, lookup by id, filter
 * expansion, lists by type and short text fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UTLite;
using Xunit;

namespace Engine.Tests
{
	public class GroupsForEntitiesTests
	{
		/// <summary>
		/// The defaults (Ord 0, valid, no short text) let each fixture line spell out only what a
		/// test relies on.
		/// </summary>
		static GlobalConfig_GroupForEntity G(int id, int parentId, GroupForEntity_Type type, string text, int ord = 0, bool valid = true, string? textShort = null)
		{
			return new GlobalConfig_GroupForEntity { Id = id, ParentId = parentId, GrpType = type, Text = text, Ord = ord, Valid = valid, TextShortOrNull = textShort };
		}

		// Children listed before their parents.
		static GlobalConfig_GroupsForEntities Build()
		{
			return new GlobalConfig_GroupsForEntities(new List<GlobalConfig_GroupForEntity>
			{
				G(3, 2, GroupForEntity_Type.ClassRoom, "CM2 B"),
				G(6, 3, GroupForEntity_Type.ClassLevel, "CM2", valid: false),
				G(2, 1, GroupForEntity_Type.School, "Ecole élémentaire Jean Moulin", ord: 2),
				G(4, 1, GroupForEntity_Type.School, "Ecole Gambetta", ord: 1, textShort: "Gambetta"),
				G(1, 0, GroupForEntity_Type.City, "Lyon"),
				G(5, 0, GroupForEntity_Type.District, "Centre", valid: false, textShort: ""),
				G(7, 5, GroupForEntity_Type.SchoolGroup, "Groupe Est"),
				G(8, 7, GroupForEntity_Type.Transport, "Bus 12"),
			});
		}

		[Fact]
		public void BuildsTreeWithAllDescendants()
		{
			var g = Build();
			Assert.Equal(new[] { 1, 5 }, g.groups.Select(x => x.Id));
			// Childs holds direct children only, in input order: 2 comes before 4 even though 4
			// has the lower Ord.
			Assert.Equal(new[] { 2, 4 }, g.Item(1)!.Childs.Select(x => x.Id));
			// ChildIds holds descendants at every depth, so classroom 3 and level 6 are counted
			// under Lyon.
			Assert.Equal(new[] { 2, 3, 4, 6 }, g.Item(1)!.ChildIds.OrderBy(x => x));
			Assert.Equal(new[] { 3, 6 }, g.Item(2)!.ChildIds.OrderBy(x => x));
		}

		[Fact]
		public void BadParentsThrow()
		{
			Assert.Throws<Exception>(() => new GlobalConfig_GroupsForEntities(new List<GlobalConfig_GroupForEntity> { G(1, 1, GroupForEntity_Type.City, "Lyon") }));
			Assert.Throws<Exception>(() => new GlobalConfig_GroupsForEntities(new List<GlobalConfig_GroupForEntity>
			{
				G(2, 1, GroupForEntity_Type.School, "Ecole"),
				G(1, 9, GroupForEntity_Type.City, "Lyon"),
			}));
		}

		[Fact]
		public void GroupLongStr()
		{
			var g = Build();
			// Each part is capped at 20 characters, so "Ecole élémentaire Jean Moulin" appears as
			// "Ecole élémentaire Je".
			Assert.Equal("Lyon > Ecole élémentaire Je > CM2 B", g.GroupLongStr(3));
			Assert.Equal("Ecole élémentaire Je > CM2 B", g.GroupLongStr(3, true));
			// An invalid line gets " (Groupe supprimé)" appended.
			Assert.Equal("Lyon > Ecole élémentaire Je > CM2 B > CM2 (Groupe supprimé)", g.GroupLongStr(6));
			Assert.Equal("Centre (Groupe supprimé)", g.GroupLongStr(5));
			// An unknown id yields an empty string rather than throwing.
			Assert.Equal("", g.GroupLongStr(99));
		}

		[Fact]
		public void ItemFindsById()
		{
			var g = Build();
			Assert.Equal("Bus 12", g.Item(8)!.Text);
			Assert.Null(g.Item(99));
		}

		[Fact]
		public void FilterGroupsAddsDescendants()
		{
			var g = Build();
			// Id 3 brings in 6, and id 1 brings in 2, 3, 4 and 6. The result lists 3 only once.
			Assert.Equal(new[] { 1, 2, 3, 4, 6 }, g.FilterGroups(new[] { 3, 1 }).OrderBy(x => x));
		}

		[Fact]
		public void ListsByTypeInOrd()
		{
			var g = Build();
			Assert.Equal(new[] { 4, 2 }, g.Schools.Select(x => x.Id));
			Assert.Equal(new[] { 1 }, g.Cities.Select(x => x.Id));
			Assert.Equal(new[] { 7 }, g.SchoolGroups.Select(x => x.Id));
			Assert.Equal(new[] { 3 }, g.ClassRooms.Select(x => x.Id));
			Assert.Equal(new[] { 6 }, g.ClassLevels.Select(x => x.Id));
			Assert.Equal(new[] { 8 }, g.Transports.Select(x => x.Id));
			Assert.Equal(new[] { 5 }, g.Districts.Select(x => x.Id));
		}

		[Fact]
		public void TextShort()
		{
			var g = Build();
			// With no short text, the 20-character cut of Text is used. A given short text wins,
			// and an empty one falls back to Text.
			Assert.Equal("Ecole élémentaire Je", g.Item(2)!.TextShort_);
			Assert.Equal("Lyon", g.Item(1)!.TextShort_);
			Assert.Equal("Gambetta", g.Item(4)!.TextShort_);
			Assert.Equal("Centre", g.Item(5)!.TextShort_);
		}
	}
}
