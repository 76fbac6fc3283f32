/*
 * Lists the group kinds that a group line's GrpType can take.
 */
namespace UTLite
{
	public enum GroupForEntity_Type
	{
		School,
		City,
		SchoolGroup,
		ClassRoom,
		ClassLevel,
		Transport,
		District
	}
}
