/*
 * Holds one region's values and its territory list, keeping each territory's Region in step with
 * membership in Territories. Adding a territory to the list sets its Region to this region.
 * Removing one clears its Region only if it still points here.
 */
namespace Commons
{
    using System.Collections.Generic;
    using StemaCore;

    public class Region: StemaCore.BaseEntity
    {
        private ICollection<Territory> _territories;
        private int _regionID;
        private string _regionDescription;

        public override void Validate() {}
        public virtual int RegionID
        {
            get { return this._regionID; }
            set { this._regionID = value; }
        }
        public virtual string RegionDescription
        {
            get { return this._regionDescription; }
            set { this._regionDescription = value; }
        }
        /// <summary>
        /// Created on first read as a FixupCollection wired to FixupTerritories, so the getter
        /// never returns null and list edits reach the territories.
        /// </summary>
        public virtual ICollection<Territory> Territories
        {
            get
            {
                if (_territories == null)
                {
                    var newCollection = new FixupCollection<Territory>();
                    newCollection.CollectionChanged += FixupTerritories;
                    _territories = newCollection;
                }
                return _territories;
            }
            // The old list's handler is detached so its edits stop touching this region. A new
            // list is wired only if it is a FixupCollection; any other ICollection is stored
            // without fixup.
            set
            {
                if (!object.ReferenceEquals(_territories, value))
                {
                    var previousValue = _territories as FixupCollection<Territory>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupTerritories;
                    }
                    _territories = value;
                    var newValue = value as FixupCollection<Territory>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupTerritories;
                    }
                }
            }
        }

        #region Association Fixup
    
        private void FixupTerritories(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Territory item in e.NewItems)
                {
                    // Handles additions, including each item removed one by one when a
                    // FixupCollection is cleared.
                    item.Region = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Territory item in e.OldItems)
                {
                    // Only clear the link if the territory still refers to this region; one
                    // already moved to another region keeps that reference.
                    if (object.ReferenceEquals(item.Region, this))
                    {
                        item.Region = null;
                    }
                }
            }
        }
  
        #endregion
    }
}
