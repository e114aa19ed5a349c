/*
 * Checks the face-preview query, which joins the clusters of one group to their pictures and drops
 * any cluster that has a ClusterUhrs_FaceDet row. Three clusters share one picture, and only the
 * group 7 cluster without such a row should come back.
 */
using System.Linq;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class FaceClusterTests
    {
        [Fact]
        public void GroupPreviews_JoinClustersToTheirPictures_AndLeaveOutListedClusters()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                var picture = new Picture();
                library.Entities.Pictures.AddObject(picture);
                // The picture is saved first so its Key is assigned before the clusters refer to
                // it.
                library.Save(false);
                var shown = new Cluster { PictureKey = picture.Key, GroupKey = 7 };
                var hidden = new Cluster { PictureKey = picture.Key, GroupKey = 7 };
                var otherGroup = new Cluster { PictureKey = picture.Key, GroupKey = 8 };
                library.Entities.Clusters.AddObject(shown);
                library.Entities.Clusters.AddObject(hidden);
                library.Entities.Clusters.AddObject(otherGroup);
                // The clusters must be saved to get keys before a ClusterUhrs_FaceDet row can
                // point at hidden.Key.
                library.Save(false);
                library.Entities.ClusterUhrs_FaceDet.AddObject(new ClusterUhrs_FaceDet { ClusterKey = hidden.Key });
                library.Save(false);

                // The query of 020's FacesGroupCategory.UpdateFacePreviews, projected to keys.
                long groupKey = 7;
                var previews = (from cluster in library.Entities.Clusters
                                join pic in library.Entities.Pictures on cluster.PictureKey equals pic.Key
                                where cluster.GroupKey == groupKey && !library.Entities.ClusterUhrs_FaceDet.Any(item => item.ClusterKey == cluster.Key)
                                select new { PictureKey = pic.Key, ClusterKey = cluster.Key }).ToList();

                Assert.Equal(shown.Key, previews.Single().ClusterKey);
                Assert.Equal(picture.Key, previews.Single().PictureKey);
            }
        }
    }
}
