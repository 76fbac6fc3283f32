/*
 * Builds a chain of three group lines (the Lyon city, a school under it, and an invalid classroom
 * under the school) and wraps them in GlobalConfig_GroupsForEntities. It then prints each line's
 * path string, the ids kept when filtering on Lyon, and each school's short text.
 */
using System;
using System.Collections.Generic;
using UTLite;

var lines = new List<GlobalConfig_GroupForEntity>
{
	new() { Id = 1, Text = "Lyon", GrpType = GroupForEntity_Type.City, Valid = true },
	new() { Id = 2, ParentId = 1, Text = "Ecole élémentaire Jean Moulin", GrpType = GroupForEntity_Type.School, Valid = true },
	new() { Id = 3, ParentId = 2, Text = "CM2 B", GrpType = GroupForEntity_Type.ClassRoom, Valid = false },
};
var groups = new GlobalConfig_GroupsForEntities(lines);

foreach (GlobalConfig_GroupForEntity line in lines)
	Console.WriteLine($"{line.Id}: {groups.GroupLongStr(line.Id)}");
Console.WriteLine("Lyon with its descendants: " + string.Join(", ", groups.FilterGroups(new[] { 1 })));
foreach (GlobalConfig_GroupForEntity school in groups.Schools)
	Console.WriteLine("School: " + school.TextShort_);
