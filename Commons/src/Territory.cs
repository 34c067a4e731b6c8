/*
 * Setting Region stores the new value before FixupRegion runs, so when the Territories
 * collection's handler sets Region back, the reference check ends the loop.
 */
namespace Commons
{
    using StemaCore;

    /// <summary>
    /// Territory whose Region is kept in step with that Region's Territories.
    /// </summary>
    public class Territory: StemaCore.BaseEntity
    {
        private Region _region;

        public override void Validate() {}
        public virtual Region Region
        {
            get { return _region; }
            set
            {
                if (!object.ReferenceEquals(_region, value))
                {
                    var previousValue = _region;
                    _region = value;
                    FixupRegion(previousValue);
                }
            }
        }

        #region Association Fixup
    
        /// <summary>
        /// Assigning null only takes the territory out of the old region's Territories; the add
        /// step is skipped because Region is null.
        /// </summary>
        private void FixupRegion(Region previousValue)
        {
            if (previousValue != null && previousValue.Territories.Contains(this))
            {
                previousValue.Territories.Remove(this);
            }
    
            if (Region != null && !Region.Territories.Contains(this))
            {
                Region.Territories.Add(this);
            }
        }
  
        #endregion
    }
}
