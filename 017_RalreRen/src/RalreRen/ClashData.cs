using System.Collections.Generic;
using System.Drawing;

namespace RalreRen
{
    public class SingleClash
    {
        public string m_linkId1; //!< 干渉オブジェクト1のリンクID
        public string m_objectId1; //!< 干渉オブジェクト1のエレメントID
        public string m_linkId2; //!< 干渉オブジェクト2のリンクID
        public string m_objectId2; //!< 干渉オブジェクト2のエレメントID
        public bool m_bHardClash; //!<  ハードクラッシュならtrueを、クリアランスクラッシュならfalseを格納します。
        public Image m_image; //!< 干渉箇所のスナップ画像を格納します。
        public Autodesk.Revit.DB.XYZ m_viewPoint; //!< アクティブビューの視点情報を格納します。
    }

    //! 干渉点データ(BoundingBox)構造体
    public class BoundingBox
    {
        public Autodesk.Revit.DB.XYZ m_center; //!< 直方体の中心座標
        /// <summary>
        /// The three direction vectors together with the half lengths describe an oriented box, so
        /// the box need not be aligned with the model axes.
        /// </summary>
        public Autodesk.Revit.DB.XYZ m_lengthDir; //!<中心から見て長辺(+X)方向の単位ベクトル（X軸方向）
        public double m_halfLength; //!< 中心から見た、長辺(+X)方向の長さ（X軸方向の長さ/2）
        public Autodesk.Revit.DB.XYZ m_widthDir; //!< 中心から見た、短辺(+Y)方向の単位ベクトル（Y軸方向）
        public double m_halfWidth; //!< 中心から見た、短辺(+Y)方向の長さ（Y軸方向の長さ/2）
        public Autodesk.Revit.DB.XYZ m_heightDir; //!< 中心から見た、高さ方向(+Z)の単位ベクトル（Z軸方向）
        public double m_halfHeight; //!< 中心から見た、高さ方向(+Z)の長さ（Z軸方向の長さ/2）
    }

    //! 干渉点集計情報構造体
    public class ClashForQS
    {
        /*! @param[in,out]  linkId1 干渉オブジェクト1のリンクID  */
        public string m_linkId1;
        /*! @param[in,out]  objectId1 干渉オブジェクト1のエレメントID  */
        public string m_objectId1;
        /*! @param[in,out]  linkId2 干渉オブジェクト2のリンクID  */
        public string m_linkId2;
        /*! @param[in,out]  objectId2 干渉オブジェクト2のエレメントID  */
        public string m_objectId2;
        /*! @param[in,out]  clashBoxs 干渉箇所情報のリスト */
        public List<BoundingBox> m_clashBoxs;
    }

    //! クリアランスデータ構造体
    public class ClearanceData
    {
        //! @param[in,out]  linkId クリアランスオブジェクトのリンクID
        public string m_linkId;
        //! @param[in,out]  objectId クリアランスオブジェクトのオブジェクトID
        public string m_objectId;
        //! @param[in,out]  clearanceHeight 最小クリアランス
        public double m_clearanceHeight;
        //! @param[in,out]  totalHeight 総クリアランス
        public double m_totalHeight;
        //! @param[in,out]  expectedHeight 必要クリアランス
        public double m_expectedHeight;
        //! @param[in,out]  elements 総クリアランスの計算メタデータ：Cut要素IDごとの隣接要素・隣接要素の切り取り量・隣接要素のバウンディングボックス最高点
        public Dictionary<string, Dictionary<string, double>> m_elements;
        //! @param[in,out]  bWholeCut Cut要素による干渉部材完度切断扱いのフラグ
        public bool m_bWholeCut;

        //! コンストラクタ
        public ClearanceData()
        {
            // -1 means the value has not been computed yet.
            m_clearanceHeight = -1;
            m_expectedHeight = -1;
            // The dictionary starts empty rather than null, so callers can add entries without
            // checking.
            m_elements = new Dictionary<string, Dictionary<string, double>>();
            m_bWholeCut = false;
        }
    }

}
