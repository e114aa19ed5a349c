using System.Data.Entity.Core.Objects;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// The entity sets of the face clusters: a cluster groups the faces found on one picture under a
	/// face group, and ClusterUhrs_FaceDet lists the clusters that the face previews leave out.
	/// </summary>
	public partial class Entities
	{
		ObjectSet<Cluster> _Clusters;
		ObjectSet<Picture> _Pictures;
		ObjectSet<ClusterUhrs_FaceDet> _ClusterUhrs_FaceDet;

		public ObjectSet<Cluster> Clusters
		{
			get
			{
				if ((this._Clusters == null))
				{
					this._Clusters = base.CreateObjectSet<Cluster>("Clusters");
				}
				return this._Clusters;
			}
		}

		public ObjectSet<Picture> Pictures
		{
			get
			{
				if ((this._Pictures == null))
				{
					this._Pictures = base.CreateObjectSet<Picture>("Pictures");
				}
				return this._Pictures;
			}
		}

		public ObjectSet<ClusterUhrs_FaceDet> ClusterUhrs_FaceDet
		{
			get
			{
				if ((this._ClusterUhrs_FaceDet == null))
				{
					this._ClusterUhrs_FaceDet = base.CreateObjectSet<ClusterUhrs_FaceDet>("ClusterUhrs_FaceDet");
				}
				return this._ClusterUhrs_FaceDet;
			}
		}
	}
}
