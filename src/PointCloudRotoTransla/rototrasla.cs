/*
 * Holds per-point records of coordinates with a weight, and derives a mean weighted z translation
 * from a list of them.
 */
using System.Collections;

namespace PointCloudRotoTransla
{
    #region MANAGED CLASS DECLARATION
    public class JoinPtData
    {
        /// <summary>
        /// Public fields: _or*, _de* and _di* are coordinate triples, and _weight scales each
        /// point's share of the mean.
        /// </summary>
        public int _id;
        public double _weight;
        public double _orx;
        public double _ory;
        public double _orz;
        public double _dex;
        public double _dey;
        public double _dez;
        public double _dix;
        public double _diy;
        public double _diz;

        public JoinPtData()
        {
            _id = 0;
            _diz = 0;
            _diy = 0;
            _dix = 0;
            _dez = 0;
            _dey = 0.0;
            _dex = 0.0;
            _orz = 0.0;
            _ory = 0.0;
            _orx = 0.0;
            // The weight defaults to 1, so a point counts fully unless it is given a lower weight.
            _weight = 1.0;
        }
    }

    #endregion

    public class RotoTrasla
    {
        //constructors
        public RotoTrasla()
        { }

        /// <summary>
        /// Returns (sum of w·_dez − sum of w·_orz) / n over n points, dividing by the count rather
        /// than the weight sum. Example: weights 1, _orz 0 and 2, and _dez 5 and 7 give (12 − 2) /
        /// 2 = 5. An empty list returns 0, and any element that is not a JoinPtData makes the cast
        /// throw.
        /// </summary>
        public double GetMeanWeightedTransla_z(ArrayList ptlist)
        {
            double val = 0.0;
            if (ptlist.Count > 0)
            {
                double tr_z = 0.0;
                double tr_d = 0.0;

                for (int i = 0; i < ptlist.Count; i++)
                {
                    JoinPtData joinptdata = (JoinPtData)ptlist[i];
                    double weight = joinptdata._weight;
                    tr_z += joinptdata._orz * weight;
                    tr_d += joinptdata._dez * weight;
                }

                tr_d /= ptlist.Count;
                val = tr_d - (tr_z / ptlist.Count);
            }

            return val;
        }
    }
}
