namespace Verification
{
    /**
    * @brief 钢构件校核用到的3位向量
    **/
    public struct verfiVector3D
    {
        /// <summary>  
        /// X坐标 
        /// </summary>  
        public double X;

        /// <summary>  
        /// Y坐标 
        /// </summary> 
        public double Y;

        /// <summary>  
        /// Z坐标 
        /// </summary>  
        public double Z;

        /// <summary>  
        /// 构造函数 
        /// </summary>  
        public verfiVector3D(double x, double y, double z)
        {
            // Plain value type: copies are independent, so changing a copy through set leaves the
            // original untouched.
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>  
        /// 设置x,y,z
        /// </summary>  
        public void set(double x, double y, double z)
        {
            // Overwrites all three components at once; there is no partial update.
            X = x;
            Y = y;
            Z = z;
        }
    }
}
