/*
 * Builds a group tree from a flat list of rows, each naming its parent by ParentId, and answers
 * lookups on that tree. The constructor adds each row to its parent's Childs. It also adds the
 * row's Id to the ChildIds of the parent and of every ancestor above it. So ChildIds ends up
 * holding all descendants, while Childs holds only direct children. Path text and descendant
 * expansion read this linked state, and the per-type arrays are computed from Items on first read
 * and then cached.
 */
using AmiCommun;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace UTLite
{
    /// <summary>
    /// Keeps the full row list in Items and the tree roots in groups.
    /// </summary>
    [DefaultProperty("Item")]
    public class GlobalConfig_GroupsForEntities
	{
        public List<GlobalConfig_GroupForEntity> Items;
        /// <summary>
        /// Holds only rows whose ParentId is exactly 0; a row whose parent Id matches no row ends
        /// up in neither this list nor any Childs.
        /// </summary>
        public List<GlobalConfig_GroupForEntity> groups = new List<GlobalConfig_GroupForEntity>();

        public GlobalConfig_GroupsForEntities(List<GlobalConfig_GroupForEntity> dbLines)
        {
            Items = dbLines;
            foreach (GlobalConfig_GroupForEntity dbLine in dbLines)
            {
                if (dbLine.ParentId == 0)
                {
                    groups.Add(dbLine);
                }
                else
                {
                    // SingleOrDefault throws if two rows share the parent Id, and returns null if
                    // none has it, in which case the row is left out of the tree.
                    GlobalConfig_GroupForEntity? dbParent = dbLines.Where(x => x.Id == dbLine.ParentId).SingleOrDefault();
                    if (dbParent != null)
                    {
                        dbParent.Childs.Add(dbLine);
                        // Only this row's own Id is pushed upward; because every row passes
                        // through this loop, each ancestor collects all of its descendants
                        // whatever the list order.
                        AddChildId(dbParent, dbLine.Id);
                    }
                }
            }
        }

        private void AddChildId(GlobalConfig_GroupForEntity dbparent, int childId)
		{
            dbparent.ChildIds.Add(childId);
			if (dbparent.ParentId > 0)
			{
				if (dbparent.ParentId == dbparent.Id)
                    throw new Exception($"Groupe {dbparent.Text} ({dbparent.Id}) est parent de lui-même.");
                // A found parent whose own ParentId points to no row makes construction throw
                // here, unlike a missing direct parent, which is skipped.
                GlobalConfig_GroupForEntity? dbGrandParent = this.Item(dbparent.ParentId);
				if (dbGrandParent == null)
                    throw new Exception($"Groupe père de {dbparent.Text} ({dbparent.Id}) non trouvé.");
                AddChildId(dbGrandParent, childId);
			}
		}

        /// <summary>
        /// Builds the path of short names from root down to the group: with root A (1), child B (2)
        /// and grandchild C (3), Id 3 gives "A &gt; B &gt; C", or "B &gt; C" with removeFirst. The
        /// root is chosen through its ChildIds, then the recursion walks down. Only the target's
        /// Valid flag adds the " (Groupe supprimé)" suffix, and an Id found under no root gives an
        /// empty string.
        /// </summary>
        public string GroupLongStr(int Id, bool removeFirst = false)
        {
            bool valid = true;
            bool removeEncours = removeFirst;
            foreach (GlobalConfig_GroupForEntity gr in this.groups)
            {
                if (gr.Id == Id)
                {
                    if (valid) valid = gr.Valid;
                    return gr.TextShort_ + (valid ? "" : " (Groupe supprimé)");
                }
                if (gr.ChildIds.Contains(Id))
                {
                    StringBuilder r = new StringBuilder();
                    // removeFirst drops only the root's name and has no effect when the Id is
                    // itself a root.
                    if (removeEncours) removeEncours = false;
                    else r.Append(gr.TextShort_ + " > ");
                    valid = GroupLongStrRecursive(ref r, Id, gr, valid);
                    return r.ToString() + (valid ? "" : " (Groupe supprimé)");
                }
            }
            return "";
        }
        /// <summary>
        /// Appends one name plus " &gt; " per level, following the child whose ChildIds contain the
        /// Id, and ends with the target's own name. Returns false when no child leads to the Id,
        /// and the caller shows that as the deleted suffix.
        /// </summary>
        public bool GroupLongStrRecursive(ref StringBuilder r, int Id, GlobalConfig_GroupForEntity gParent, bool valid)
        {
            foreach (GlobalConfig_GroupForEntity dbChild in gParent.Childs)
            {
                if (dbChild.Id == Id)
                {
                    r.Append(dbChild.TextShort_);
                    if (valid) valid = dbChild.Valid;
                    return valid;
                }
                if (dbChild.ChildIds.Contains(Id))
                {
                    r.Append(dbChild.TextShort_ + " > ");
                    return GroupLongStrRecursive(ref r, Id, dbChild, valid);
                }
            }
            return false;
        }

        /// <summary>
        /// Linear search of Items that returns null if no row has the Id; SingleOrDefault throws if
        /// several rows do.
        /// </summary>
        public GlobalConfig_GroupForEntity? Item(int Id)
		{
			return this.Items.Where(x => x.Id == Id).SingleOrDefault();
		}
		/// <summary>
		/// Depth-first search that descends only into a group whose ChildIds contain the Id, so
		/// branches without it are never visited.
		/// </summary>
		private GlobalConfig_GroupForEntity? getItemRecursive(GlobalConfig_GroupForEntity parentGroup, int Id)
        {
            if (parentGroup.Id == Id)
                return parentGroup;
            if (parentGroup.ChildIds.Contains(Id))
            {
                foreach (GlobalConfig_GroupForEntity child in parentGroup.Childs)
                {
                    GlobalConfig_GroupForEntity? found = getItemRecursive(child, Id);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

		/// <summary>
		/// Si parmis les ID il y a un parent, les enfants sont ajoutés avec
		/// </summary>
		public int[] FilterGroups(int[] groupIds)
		{
			// Starts from the given ids and appends each one's descendants from ChildIds; every id
			// must exist in Items, because the found group is read without a null check. Distinct
			// keeps first occurrences: if 1 has descendants 2 and 3, [2, 1] becomes [2, 1, 2, 3]
			// and then [2, 1, 3].
			List<int> ids = new List<int>(groupIds);
			foreach (int Id in groupIds)
			{
				GlobalConfig_GroupForEntity gr = this.Item(Id);
				ids.AddRange(gr.ChildIds); 
			}
			return ids.Distinct().ToArray();
		}


		private GlobalConfig_GroupForEntity[] _Schools;
		/// <summary>
		/// Returns rows of type School sorted by Ord, computed on first read and kept afterwards,
		/// so later changes to Items are not seen. The setter replaces the cache, and setting null
		/// makes the next read recompute. The per-type properties below work the same way.
		/// </summary>
		public GlobalConfig_GroupForEntity[] Schools
		{
			get {
				if (_Schools == null)
				{
					_Schools = Items.Where(x => x.GrpType == GroupForEntity_Type.School).OrderBy(x => x.Ord).ToArray();
				}
				return _Schools;
			}
			set { this._Schools = value; }
		}
		private GlobalConfig_GroupForEntity[] _Cities;
		public GlobalConfig_GroupForEntity[] Cities
		{
			get {
				if (_Cities == null)
				{
					_Cities = Items.Where(x => x.GrpType == GroupForEntity_Type.City).OrderBy(x => x.Ord).ToArray();
				}
				return _Cities;
			}
			set { this._Cities = value; }
		}
		private GlobalConfig_GroupForEntity[] _SchoolGroups;
		public GlobalConfig_GroupForEntity[] SchoolGroups
		{
			get {
				if (_SchoolGroups == null)
				{
					_SchoolGroups = Items.Where(x => x.GrpType == GroupForEntity_Type.SchoolGroup).OrderBy(x => x.Ord).ToArray();
				}
				return _SchoolGroups;
			}
			set { this._SchoolGroups = value; }
		}
		private GlobalConfig_GroupForEntity[] _ClassRooms;
		public GlobalConfig_GroupForEntity[] ClassRooms
		{
			get {
				if (_ClassRooms == null)
				{
					_ClassRooms = Items.Where(x => x.GrpType == GroupForEntity_Type.ClassRoom).OrderBy(x => x.Ord).ToArray();
				}
				return _ClassRooms;
			}
			set { this._ClassRooms = value; }
		}
		private GlobalConfig_GroupForEntity[] _ClassLevels;
		public GlobalConfig_GroupForEntity[] ClassLevels
		{
			get {
				if (_ClassLevels == null)
				{
					_ClassLevels = Items.Where(x => x.GrpType == GroupForEntity_Type.ClassLevel).OrderBy(x => x.Ord).ToArray();
				}
				return _ClassLevels;
			}
			set { this._ClassLevels = value; }
		}
		private GlobalConfig_GroupForEntity[] _Transports;
		public GlobalConfig_GroupForEntity[] Transports
		{
			get {
				if (_Transports == null)
				{
					_Transports = Items.Where(x => x.GrpType == GroupForEntity_Type.Transport).OrderBy(x => x.Ord).ToArray();
				}
				return _Transports;
			}
			set { this._Transports = value; }
		}
		private GlobalConfig_GroupForEntity[] _Districts;
		public GlobalConfig_GroupForEntity[] Districts
		{
			get {
				if (_Districts == null)
				{
					_Districts = Items.Where(x => x.GrpType == GroupForEntity_Type.District).OrderBy(x => x.Ord).ToArray();
				}
				return _Districts;
			}
			set { this._Districts = value; }
		}
	}
	/// <summary>
	/// Represents one group row; its Childs and ChildIds start empty and are filled only by the
	/// collection constructor.
	/// </summary>
	public class GlobalConfig_GroupForEntity
	{
		public int Id;
		public int ParentId;
		public int SiteId;
		public bool Valid;
		public string Text;
		public string? TextShortOrNull;
		public GroupForEntity_Type GrpType;
		public int Ord;
		public DateTime BeginDate;
		public DateTime EndDate;
		/// <summary>
		/// Returns TextShortOrNull when it is non-empty, otherwise Text passed through
		/// StringLimit(20).
		/// </summary>
		public string TextShort_
		{
			get
			{
				if (!string.IsNullOrEmpty(TextShortOrNull))
					return TextShortOrNull;
				return Text.StringLimit(20);
			}
		}
		/// <summary>
		/// Holds the Ids of all descendants at any depth, whereas Childs holds only direct
		/// children.
		/// </summary>
		public List<int> ChildIds = new();
		public List<GlobalConfig_GroupForEntity> Childs = new();

	}

}
