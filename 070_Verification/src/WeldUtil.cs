/*
 * Provides the arithmetic for weld checks: fillet leg-size limits and a default leg size, the
 * effective throat, and the geometric properties of butt and fillet weld outlines about two axes.
 * Those properties are moment of inertia, section modulus, first moment, area and centroid
 * distance. It also gives weld calculation lengths and a design strength lookup. GetHf takes the
 * outputs of GetHfMax and GetHfMin, and the throat from GetAngleWeldHe is the dHe taken by the
 * fillet property methods. These model each weld group as thin rectangles by calling the butt-weld
 * methods with reshaped dimensions, the throat standing for plate thickness, then add or recombine
 * the results. Every method is static and returns through its return value or ref parameters, with
 * no state shared between calls.
 */
using System;
using System.Linq;


namespace Verification
{
	public partial class WeldUtil
	{
		/// <summary>
		/// 最大焊脚尺寸 单位mm
		/// </summary>
		/// <param name="dt1"></param>
		/// <param name="dt2"></param>
		/// <returns></returns>
		public static double GetHfMax(double dt1, double dt2)
		{
			double ret = 0;
			// The thinner plate governs: the result is 1.2 times its thickness, but any thickness
			// under 6 gives a fixed 6. Example: plates 10 and 8 give 9.6; plates 4 and 12 give 6,
			// which is above 1.2 × 4.
			double dt = Math.Min(dt1, dt2);
			ret = dt * 1.2;
			if (dt < 6)
			{
				ret = 6;
			}
			return ret;
		}

		/// <summary>
		/// 最小焊脚尺寸 单位mm
		/// </summary>
		/// <param name="dt1"></param>
		/// <param name="dt2"></param>
		/// <returns></returns>
		public static double GetHfMin(double dt1, double dt2)
		{
			// The thicker plate governs: 1.5 times its square root, except that a thickness under
			// 4 returns the thickness itself. Example: 16 gives 6.0; 3 gives 3 rather than about
			// 2.6.
			double dt = Math.Max(dt1, dt2);
			double ret = Math.Sqrt(dt) * 1.5;
			if (dt < 4)
			{
				ret = dt;
			}
			return ret;
		}


		/// <summary>
		/// 焊脚尺寸 默认为最大焊脚尺寸与最小焊脚尺寸的均值  单位mm  向下取整
		/// </summary>
		/// <param name="dHfMax"></param>
		/// <param name="dHfMin"></param>
		/// <returns></returns>
		public static double GetHf(double dHfMax, double dHfMin)
		{
			// Mean of the two limits, floored to a whole number. Example: 9.6 and 6.0 give 7.8,
			// returned as 7.
			double ret = (dHfMax + dHfMin) * 0.5;
			return Math.Floor(ret);
		}

		/// <summary>
		/// 角焊缝有效厚度
		/// </summary>
		/// <param name="dHf"></param>
		/// <param name="dAngle"></param>
		/// <returns></returns>
		public static double GetAngleWeldHe(double dHf, double dAngle)
		{
			// dAngle is in radians. Within 5 degrees of a right angle, inclusive, the throat is
			// 0.7 × dHf; outside that band it is cos(dAngle/2) × dHf. Example: an angle of π/3
			// gives cos(π/6) ≈ 0.866, so dHf = 8 yields about 6.93.
			double dHe = dHf * 0.7;
			if (Math.Abs(dAngle - Math.PI * 0.5) > Math.PI * (5.0 / 180.0))
			{
				dHe = Math.Cos(dAngle * 0.5) * dHf;
			}
			return dHe;
		}

		/// <summary>
		/// Properties of a solid-plate weld outline about the x axis. Ix is the moment of inertia,
		/// and Wx is Ix divided by the farthest fibre distance. Sx is the first moment of the area
		/// on one side of the neutral axis, A the area, and ey the neutral axis position. H is
		/// overall depth, B overall width, tw the web or leg thickness, tf the flange thickness. A
		/// section type not listed leaves every ref argument unchanged. The fillet-weld methods
		/// below call this with tw or tf set to a throat or to 0.
		/// </summary>
		public static void Get_ButtWeld_WxIxSx(verfiSectionType sectType, double H, double B, double tw, double tf, ref double Ix, ref double Wx, ref double Sx, ref double A, ref double ey)
		{
			double h = 0;
			double tmp = 0;
			switch (sectType)
			{
				case verfiSectionType.Sec_H:
				case verfiSectionType.Sec_I:
				case verfiSectionType.Sec_TC:
				case verfiSectionType.Sec_C:
					{

						h = H - 2 * tf;
						tmp = h;
						// The full B × H rectangle minus the voids beside the web, (B − tw) wide
						// in total and h tall. Example: H=200, B=100, tw=6, tf=10 gives h=180, Ix
						// = (100·200³ − 94·180³)/12 ≈ 2.098e7, and Wx = Ix·2/200 ≈ 2.098e5.
						tmp = (H * B * H * H - (B - tw) * tmp * tmp * tmp) / 12.0;
						Ix = tmp;
						Wx = tmp * 2 / H;

						tmp = B * tf;
						// Upper half only: the half web (area h·tw/2) at lever h/4, plus one
						// flange (area B·tf) at lever (H − tf)/2 from mid-depth.
						Sx = h * tw * 0.5 * h * 0.25 + (H - tf) * tmp * 0.5;
						ey = H * 0.5;
						A = h * tw + tmp * 2;
						break;
					}
				case verfiSectionType.Sec_L:
				case verfiSectionType.Sec_EL:
				case verfiSectionType.Sec_TLL:
				case verfiSectionType.Sec_TSL:
				case verfiSectionType.Sec_TEL:
					{
						double S1, S2, d, d1;
						// S1 is the flange outstand beyond the leg and S2 the full-height leg. d
						// is the centroid measured from the flange's outer face, weighting S2 at
						// H/2 and S1 at tf/2.
						S1 = (B - tw) * tf;
						S2 = H * tw;
						d = (S2 * H + S1 * tf) / ((S1 + S2) * 2);
						d1 = H - d;
						double d11 = d - tf;

						// Sums b·y³/3 strips on each side of the axis: the full width B down to
						// the axis, less the void (B − tw) beneath the flange, plus the leg width
						// tw from the axis to the tip at distance d1.
						tmp = (d * B * d * d - d11 * (B - tw) * d11 * d11 + d1 * tw * d1 * d1) / 3;
						Ix = tmp;
						// The axis is off-centre, so the smaller modulus, at the farther fibre,
						// governs.
						Wx = Math.Min(tmp / d, tmp / d1);

						tmp = B * tf;
						// First moment of the flange side: the whole flange at lever d − tf/2,
						// plus the leg strip between flange and axis (length d11) at lever d11/2.
						Sx = (d - tf * 0.5) * tmp + d11 * tw * d11 * 0.5;
						ey = d;
						A = (H - tf) * tw + tmp;

						break;
					}
				case verfiSectionType.Sec_O:
					{
						// Solid circle of diameter B; H, tw and tf are not read. Sx = B³/12 is the
						// first moment of a half disc about its diameter.
						tmp = Math.Pow(B, 4) * Math.PI * (1.0 / 64.0);
						Ix = tmp;
						Wx = tmp * 2 / B;
						Sx = Math.Pow(B, 3) / 12.0;
						h = B * 0.5;
						ey = h;
						A = Math.Pow(h, 2) * Math.PI;
						break;
					}
				case verfiSectionType.Sec_OT:
					{
						double tmp2 = 0, H1 = 0;

						// Tube of outer diameter B and wall tw; H1 is the inner diameter, and each
						// property is the outer disc minus the inner one.
						tmp = Math.Pow(B, 4) * Math.PI ;
						H1 = B - tw * 2;
						tmp2 = (tmp - Math.Pow(H1, 4)* Math.PI) * (1.0 / 64.0);
						Ix = tmp2;
						Wx = tmp2 * 2 / B;
						Sx = (Math.Pow(B, 3) - Math.Pow(H1, 3)) / 12.0;
						h = B * 0.5;
						ey = h;
						tmp = Math.Pow(h, 2) * Math.PI;
						A = tmp - Math.Pow(h - tw, 2) * Math.PI;
						break;
					}
				case verfiSectionType.Sec_Box:
					{
						double h1 = 0;
						
						// h and h1 are the clear inside height and width; Ix and A subtract that
						// hole from the outer rectangle.
						h = H - 2 * tf;
						h1 = B - 2 * tw;
						tmp = H * B;
						double tmp2 = h1 * h;
						
						tmp = (tmp * H * H - tmp2 * h * h) / 12.0;
						Ix = tmp;
						Wx = tmp * 2 / H;
						// Upper half: the top flange B·tf at lever (H − tf)/2 plus two half webs,
						// each (h/2)·tw at lever h/4.
						Sx = (H - tf) * (B * tf) * 0.5 + h * tw * 0.5 * 2 * h * 0.25;
						ey = H * 0.5;
						A = H * B - tmp2;
						break;
					}

			}
		}

		/// <summary>
		/// The same butt weld profiles as Get_ButtWeld_WxIxSx, about the y axis (parallel to the
		/// web). ex is the distance of the centroid from the web's back face (the centre for
		/// symmetric shapes); H, B, tw and tf as for the x axis.
		/// </summary>
		public static void Get_ButtWeld_WyIySy(verfiSectionType sectType, double H, double B, double tw, double tf, ref double Iy, ref double Wy, ref double Sy, ref double A, ref double ex)
		{
			// Clear web height, read by the I, channel and box branches.
			double h = H - 2 * tf;
			switch (sectType)
			{
				case verfiSectionType.Sec_H:
				case verfiSectionType.Sec_I:
				case verfiSectionType.Sec_TC:
					{
						// Two flanges, each tf·B³/12 about the web centreline, plus the web
						// h·tw³/12.
						Iy = (2 * tf * B * B * B + h * tw * tw * tw) / 12.0;
						Wy = Iy * 2 / B;
						// Half of each flange (area tf·B/2) at lever B/4 plus half the web
						// (h·tw/2) at lever tw/4.
						Sy = 2 * tf * B * 0.5 * B * 0.25 + h * tw * 0.5 * tw * 0.25;
						ex = B * 0.5;
						A = h * tw + B * tf * 2;
						break;
					}
				case verfiSectionType.Sec_C:
					{
						// Web at the back (0..tw), flanges reaching to B.
						A = h * tw + B * tf * 2;
						// Centroid from the back face, with the flanges at B/2 and the web at
						// tw/2. Iy then moves each part's own inertia to ex by the parallel-axis
						// term.
						ex = (2 * B * tf * B * 0.5 + h * tw * tw * 0.5) / A;
						Iy = 2 * (tf * B * B * B / 12.0 + tf * B * (B * 0.5 - ex) * (B * 0.5 - ex))
							+ h * tw * tw * tw / 12.0 + h * tw * (tw * 0.5 - ex) * (tw * 0.5 - ex);
						Wy = Iy / Math.Max(ex, B - ex);
						// Counts the two flange strips from the axis to their tips, each of area
						// tf·(B − ex) at lever (B − ex)/2.
						Sy = tf * (B - ex) * (B - ex);
						break;
					}
				case verfiSectionType.Sec_L:
				case verfiSectionType.Sec_EL:
				case verfiSectionType.Sec_TLL:
				case verfiSectionType.Sec_TSL:
				case verfiSectionType.Sec_TEL:
					{
						// The x-axis strips with the roles of leg and outstand swapped.
						double S1 = (H - tf) * tw;
						double S2 = B * tf;
						// d is measured from the web's back face: the full flange B·tf has its
						// centroid at B/2, and the leg below the flange, (H − tf)·tw, at tw/2.
						double d = (S2 * B + S1 * tw) / ((S1 + S2) * 2);
						double d1 = B - d;
						double d11 = d - tw;
						Iy = (d * H * d * d - d11 * (H - tf) * d11 * d11 + d1 * tf * d1 * d1) / 3;
						Wy = Math.Min(Iy / d, Iy / d1);
						Sy = (d - tw * 0.5) * (H * tw) + d11 * tf * d11 * 0.5;
						ex = d;
						A = S1 + S2;
						break;
					}
				case verfiSectionType.Sec_O:
				case verfiSectionType.Sec_OT:
					{
						// Round outlines have the same properties about every diameter, so the
						// x-axis method is reused and its ey lands in ex.
						Get_ButtWeld_WxIxSx(sectType, H, B, tw, tf, ref Iy, ref Wy, ref Sy, ref A, ref ex);
						break;
					}
				case verfiSectionType.Sec_Box:
					{
						double h1 = B - 2 * tw;
						// H and B swap roles relative to the x-axis box: the clear hole h × h1 is
						// taken from H × B.
						Iy = (H * B * B * B - h * h1 * h1 * h1) / 12.0;
						Wy = Iy * 2 / B;
						// One web (H·tw) at lever (B − tw)/2, plus half of each flange's clear run
						// (h1/2 · tf) at lever h1/4.
						Sy = (B - tw) * (H * tw) * 0.5 + h1 * tf * 0.5 * 2 * h1 * 0.25;
						ex = B * 0.5;
						A = H * B - h * h1;
						break;
					}
			}
		}

		/// <summary>
		/// Properties about x of a fillet weld group, built from strips whose thickness is the
		/// throat dHe and whose runs are shortened by the leg dHf at free ends. bTwoSide adds the
		/// welds on the second face of the web or leg. Pieces come from Get_ButtWeld_WxIxSx, but
		/// only their Ix, Sx and A are kept, plus their centroid for the L and tee outlines. Wx and
		/// ey are rebuilt for the whole group.
		/// </summary>
		public static void Get_AngleWeld_WxIxSx(
			verfiSectionType sectType,
			double H, double B, double tw, double tf,
			double dHf, double dHe,
			bool bTwoSide,
			ref double Ix, ref double Wx, ref double Sx, ref double A, ref double ey)
		{
			double y = 0;
			double tmp = 0;
			switch (sectType)
			{
				case verfiSectionType.Sec_H:
				case verfiSectionType.Sec_I:
				case verfiSectionType.Sec_TC:
					{
						double Ix_C = 0, Wx_C = 0, Sx_C = 0, A_C = 0, eyC = 0;
						double Ix_N = 0, Wx_N = 0, Sx_N = 0, A_N = 0, eyN = 0;
						// Outer welds on both flange faces: an H outline of depth H + 2·dHe whose
						// flanges are dHe thick and B − 2·dHf long. Its web has zero thickness, so
						// only the two strips count.
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_H, dHe + dHe + H, B - dHf - dHf, 0, dHe, ref Ix_N, ref Wx_N, ref Sx_N, ref A_N, ref eyN);
						// Inner welds on one side of the web: a channel of clear web height, a
						// throat-thick web weld, and runs of (B − tw)/2 − dHf under each flange.
						// Both pieces share the mid-depth axis, so their Ix, Sx and A add
						// directly.
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_C, H - tf - tf, (B - tw) * 0.5 - dHf, dHe, dHe, ref Ix_C, ref Wx_C, ref Sx_C, ref A_C, ref eyC);
						if (bTwoSide)
						{
							Ix = Ix_C * 2 + Ix_N;
							Sx = Sx_C * 2 + Sx_N;
							A = A_C * 2 + A_N;
						}
						else
						{
							Ix = Ix_C + Ix_N;
							Sx = Sx_C + Sx_N;
							A = A_C + A_N;
						}
						// The extreme fibre is the outer face of the outer flange weld, H/2 + dHe
						// from mid-depth.
						tmp = H * 0.5 + dHe;
						ey = tmp;
						Wx = Ix / tmp;
						break;
					}
				case verfiSectionType.Sec_C:
					{
						double Ix_NH = 0, Wx_NH = 0, Sx_NH = 0, A_NH = 0, eyNH = 0;
						double Ix_NV = 0, Wx_NV = 0, Sx_NV = 0, A_NV = 0, eyNV = 0;
						// The outer group wraps the channel's flange faces and web back, as a
						// channel H + 2·dHe deep with runs B + dHe − dHf. The inner group spans
						// the clear web height with flange runs B − tw − dHf. One-side keeps only
						// the outer group.
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_C, dHe + dHe + H, B + dHe - dHf, dHe, dHe, ref Ix_NH, ref Wx_NH, ref Sx_NH, ref A_NH, ref eyNH);
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_C, H - tf - tf, B - tw - dHf, dHe, dHe, ref Ix_NV, ref Wx_NV, ref Sx_NV, ref A_NV, ref eyNV);
						if (bTwoSide)
						{
							Ix = Ix_NV + Ix_NH;
							Sx = Sx_NV + Sx_NH;
							A = A_NV + A_NH;
						}
						else
						{
							Ix = Ix_NH;
							Sx = Sx_NH;
							A = A_NH;
						}

						tmp = H * 0.5 + dHe;
						ey = tmp;
						Wx = Ix / tmp;
						break;
					}
				case verfiSectionType.Sec_L:
				case verfiSectionType.Sec_EL:
					{
						double dlw = B - tw;
						double Ix_N = 0, Wx_N = 0, Sx_N = 0, A_N = 0, eyN = 0;
						double Ix_NH = 0, Wx_NH = 0, Sx_NH = 0, A_NH = 0, eyNH = 0;
						double Ix_NV = 0, Wx_NV = 0, Sx_NV = 0, A_NV = 0, eyNV = 0;
						double h = 0;
						double tmp1 = 0, tmp2 = 0, tmp3 = 0, tmp11 = 0, tmp12 = 0;
						double X = 0;
						if (bTwoSide)
						{
							// h is the outer weld height down the leg, from the outer face of the
							// flange weld to dHf short of the tip.
							h = H + dHe - dHf;
							Get_ButtWeld_WxIxSx(verfiSectionType.Sec_L, h, B + dHe - dHf, dHe, dHe, ref Ix_NH, ref Wx_NH, ref Sx_NH, ref A_NH, ref eyNH);
							Get_ButtWeld_WxIxSx(verfiSectionType.Sec_L, H - tf - dHf, dlw - dHf, dHe, dHe, ref Ix_NV, ref Wx_NV, ref Sx_NV, ref A_NV, ref eyNV);
							// The inner L's centroid is measured from its own face under the
							// flange; adding dHe + tf (throat plus flange) puts it on the outer
							// group's reference face. X is then the combined centroid from that
							// face.
							eyNV += dHe + tf;
							A = A_NH + A_NV;
							X = (A_NV * eyNV + A_NH * eyNH) / A;
						}
						else
						{
							h = H + dHe - dHf;
							Get_ButtWeld_WxIxSx(verfiSectionType.Sec_L, h, B + dHe - dHf, dHe, dHe, ref Ix_N, ref Wx_N, ref Sx_N, ref A_N, ref eyN);
							A = A_N;
							X = eyN;
						}
						// The combined axis measured from the inner group's face under the flange.
						double X1 = X - dHe - tf;


						tmp11 = B - dHf;
						tmp3 = dHe * (h - X) * (h - X) * (h - X);
						// Ix is rebuilt from b·y³ strips about X rather than summed from the
						// pieces. Above the axis is the outer horizontal run, tmp11 plus the dHe
						// corner, less its void; below it is the outer leg weld. The two-side
						// branch adds the inner L's strips about X1.
						tmp1 = (tmp11 + dHe) * X * X * X - tmp11 * (X - dHe) * (X - dHe) * (X - dHe) + tmp3;
						Ix = tmp1;
						if (bTwoSide)
						{
							tmp12 = dlw - dHf;
							Ix = tmp12 * X1 * X1 * X1 - (tmp12 - dHe) * (X1 - dHe) * (X1 - dHe) * (X1 - dHe) + tmp3 + tmp1;
						}
						tmp2 = Ix / 3;
						Ix = tmp2;
						Wx = Math.Min(tmp2 / X, tmp2 / (h - X));
						y = dHe * 0.5;
						// First moment on the flange side: the outer horizontal run tmp11·dHe at
						// lever X − dHe/2, plus the leg weld from the face to the axis, X·dHe at
						// lever X/2.
						tmp = tmp11 * dHe * (X - y) + X * dHe * X * 0.5;
						Sx = tmp;
						if (bTwoSide)
						{
							Sx = (dlw - dHf - dHe) * dHe * (X1 - y) + (X1 * dHe * X1 * 0.5) + tmp;
						}
						ey = X;

						break;
					}
				case verfiSectionType.Sec_O:
				case verfiSectionType.Sec_OT:
					{
						double t = dHe * 2;
						// A ring of wall dHe around the tube, outer diameter B + 2·dHe; the Sec_OT
						// branch does not read the H it is passed.
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_OT, t + H, t + B, dHe, dHe, ref Ix, ref Wx, ref Sx, ref A, ref ey);
						break;
					}
				case verfiSectionType.Sec_TLL:
				case verfiSectionType.Sec_TSL:
				case verfiSectionType.Sec_TEL:
					{
						double tb = B - tw;
						double bw = B - dHf - dHf;
						double t1 = H + dHe;
						double Ix_Q = 0, Wx_Q = 0, Sx_Q = 0, A_Q = 0, eyQ = 0;
						double dlw = tb * 0.5 - dHf;
                        double Ix_N = 0, Wx_N = 0, Sx_N = 0, A_N = 0, eyN = 0;
						// With tw = 0 the tee outline reduces to its flange strip: the outer weld
						// on the flange face, bw long and dHe thick, with its centroid dHe/2 from
						// the face. The L piece is the inner weld under one outstand and down one
						// face of the stem.
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_TLL, t1 - dHf, bw, 0, dHe, ref Ix_Q, ref Wx_Q, ref Sx_Q, ref A_Q, ref eyQ);
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_L, H - tf - dHf, dlw, dHe, dHe, ref Ix_N, ref Wx_N, ref Sx_N, ref A_N, ref eyN);
						// As in the L case, throat plus flange is added to move the inner centroid
						// onto the outer face reference. y is then the combined centroid, with the
						// inner group counted twice when both stem faces are welded.
						eyN = eyN + dHe + tf;
						if (bTwoSide)
						{
							A = A_N * 2 + A_Q;
							y = (A_N * eyN * 2 + A_Q * eyQ) / A;
						}
						else
						{
							A = A_N + A_Q;
							y = (A_N * eyN + A_Q * eyQ) / A;
						}

						// t2 is the distance from the axis to the lower end of the stem welds; yw
						// is the axis measured from the inner group's face under the flange.
						double t2 = t1 - y - dHf;
						double yw = y - dHe - tf;
						double t3 = bw * y * y * y - ((y - dHe) * (y - dHe) * (y - dHe)) * bw;
						double t4 = dlw * (yw * yw * yw) - ((yw - dHe) * (yw - dHe) * (yw - dHe)) * (dlw - dHe);
						// Strip sums b·y³: t3 is the outer flange weld, and t4 the inner run under
						// the flange with the stem weld above the axis. t2·dHe·t2² is the stem
						// weld below the axis. Two-side doubles only the inner parts.
						Ix = t4 + t3 + t2 * dHe * t2 * t2;
						if (bTwoSide)
						{
							Ix = (t4 + t2 * dHe * t2 * t2) * 2 + t3;
						}
						tmp = Ix / 3;
						Ix = tmp;
						Wx = Math.Min(tmp / y, tmp / t2);
						tmp = dHe * 0.5;
						ey = y;
						// s1 is the outer strip at lever y − dHe/2; s2 is the inner run under the
						// flange plus the stem weld between it and the axis.
						double s1 = (y - tmp) * (bw * dHe);
						double s2 = (yw - tmp) * (dHe * dlw) + (yw - dHe) * dHe * (yw - dHe) * 0.5;
						Sx = s1 + s2;
						if (bTwoSide)
						{
							Sx = s2 * 2 + s1;
						}
						break;
					}
				case verfiSectionType.Sec_Box:
					{
						double t = dHe * 2;
						// A box ring of wall dHe around the outside, H + 2·dHe by B + 2·dHe.
						Get_ButtWeld_WxIxSx(verfiSectionType.Sec_Box, t + H, t + B, dHe, dHe, ref Ix, ref Wx, ref Sx, ref A, ref ey);
						break;
					}

			}

		}

		/// <summary>
		/// Properties about the y axis of the same fillet groups as Get_AngleWeld_WxIxSx. Symmetric
		/// two-side groups are assembled with the parallel-axis rule. One-sided groups get their
		/// centroid by first moments and Iy rebuilt from b·x³/3 strips on each side of it.
		/// </summary>
		public static void Get_AngleWeld_WyIySy(
			verfiSectionType sectType,
			double H, double B, double tw, double tf,
			double dHf, double dHe, Boolean bTwoSide,
			ref double Iy, ref double Wy, ref double Sy, ref double A, ref double ex)
		{
			double tmp = 0;
			switch (sectType)
			{
				case verfiSectionType.Sec_H:
				case verfiSectionType.Sec_I:
				case verfiSectionType.Sec_TC:
					{
						double tb = B - dHf - dHf;
						double d = dHe + dHe;
						double H1 = H - tf - tf;
						double tbw = B - tw;
						double dlw = tbw * 0.5;
						double dBitLw = dlw - dHf;
						double Ix_NH = 0, Wx_NH = 0, Sx_NH = 0, A_NH = 0, exNH = 0;
						double Ix_NV = 0, Wx_NV = 0, Sx_NV = 0, A_NV = 0, exNV = 0;
						// The outer flange welds (two strips B − 2·dHf long) about the web
						// centreline, and one inner channel group whose ex is measured from its
						// back at the web face.
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_H, d + H, tb, 0, dHe, ref Ix_NH, ref Wx_NH, ref Sx_NH, ref A_NH, ref exNH);
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_C, H1, dBitLw, dHe, dHe, ref Ix_NV, ref Wx_NV, ref Sx_NV, ref A_NV, ref exNV);
						if (bTwoSide)
						{
							// Each inner group sits tw/2 + exNV from the web centreline, so its
							// own Iy gains A·e², and the two mirrored groups are added. Sy is one
							// side: one inner group plus half the outer strips. The extreme fibre
							// is the tip of the outer strips, B/2 − dHf from the centreline.
							Iy = (Ix_NV + A_NV * (tw * 0.5 + exNV) * (tw * 0.5 + exNV)) * 2 + Ix_NH;
							Sy = A_NV * (tw * 0.5 + exNV) + Sx_NH;
							A = A_NV * 2 + A_NH;
							tmp = B * 0.5 - dHf;
							ex = tmp;
							Wy = Iy / tmp;
						}
						else
						{
							// One side only: coordinates start at the near tip of the outer
							// strips. The inner group lies against the far web face, so its back
							// is dlw − dHf + tw from that tip. tmp is the combined centroid, and
							// bBitLw the distance from it to the far tip.
							exNV = dlw + exNV - dHf + tw;
							A = A_NV + A_NH;
							tmp = (A_NV * exNV + A_NH * exNH) / A;
							double bBitLw = tb - tmp;
							double d1 = tmp - (dBitLw + tw);
							double delta1 = d1 - dHe;
							double tmp0 = tmp * dHe * tmp;
							// Strip sums b·x³ on each side of tmp: the inner web weld and flange
							// runs on one side, and the outer strips out to both tips, doubled for
							// the two flanges.
							double tmp1 = d1 * H1 * d1 * d1 - (H1 - d) * delta1 * delta1 * delta1 + d * bBitLw * bBitLw * bBitLw + (bBitLw * dHe * bBitLw * bBitLw + tmp0 * tmp) * 2;
							tmp1 = tmp1 / 3;
							Iy = tmp1;
							Wy = Math.Min(tmp1 / tmp, tmp1 / bBitLw);
							Sy = (d1 - dHe * 0.5) * (H1 * dHe) + delta1 * dHe * delta1 + tmp0;
							ex = tmp;
						}
						break;
					}
				case verfiSectionType.Sec_C:
					{
						double H1 = H - tf - tf;
						double tb = B + dHe - dHf;
						double d = dHe + dHe;
						double H2 = d + H;
						double Ix_NH = 0, Wx_NH = 0, Sx_NH = 0, A_NH = 0, exNH = 0;
						double Ix_NV = 0, Wx_NV = 0, Sx_NV = 0, A_NV = 0, exNV = 0;
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_C, H2, tb, dHe, dHe, ref Ix_NH, ref Wx_NH, ref Sx_NH, ref A_NH, ref exNH);
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_C, H1, B - tw - dHf, dHe, dHe, ref Ix_NV, ref Wx_NV, ref Sx_NV, ref A_NV, ref exNV);
						if (bTwoSide)
						{
							// The inner group's back is at the web's inner face, tw + dHe from the
							// outer group's back where exNH is measured. The combined centroid
							// comes from first moments, and Iy is rebuilt from strips about it.
							exNV = exNV + tw + dHe;
							A = A_NV + A_NH;
							tmp = (A_NV * exNV + A_NH * exNH) / A;
							double bBitLw = tb - tmp;
							double d1 = tmp - tw - dHe;
							double delta = tmp - dHe;
							double delta1 = d1 - dHe;
							double Ix_1 = d1 * H1 * d1 * d1 - delta1 * (H1 - d) * delta1 * delta1 + d * bBitLw * bBitLw * bBitLw;
							double Ix_NH1 = H2 * tmp * tmp * tmp - delta * H * delta * delta + bBitLw * dHe * bBitLw * bBitLw * 2;
							Iy = Ix_1 + Ix_NH1;
							Iy = Iy / 3;
							Wy = Math.Min(Iy / tmp, Iy / bBitLw);
							double itmp = dHe * 0.5;
							Sy = H1 * dHe * (d1 - itmp) + delta1 * dHe * delta1 + (H2 * dHe * (tmp - itmp)) + (delta * dHe * delta);
							ex = tmp;
						}
						else
						{
							// One side only: the outer wrapping group alone, as computed.
							Iy = Ix_NH;
							Sy = Sx_NH;
							Wy = Wx_NH;
							A = A_NH;
							ex = exNH;
						}
						break;
					}
				case verfiSectionType.Sec_L:
				case verfiSectionType.Sec_EL:
					{
						double Ix_Q = 0, Wx_Q = 0, Sx_Q = 0, A_Q = 0, exQ = 0;
						double Ix_N = 0, Wx_N = 0, Sx_N = 0, A_N = 0, exN = 0;
						double H1 = H - tf;
						double tb = B + dHe - dHf;
						double Hn = H + dHe - dHf;
						double delta1 = H1 - dHf;
						double tbw = B - tw;
						// Q is the outer L, with a flange run of B + dHe − dHf; N is the inner L
						// against the other face of the leg. One-side keeps only Q.
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_L, Hn, tb, dHe, dHe, ref Ix_Q, ref Wx_Q, ref Sx_Q, ref A_Q, ref exQ);
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_L, delta1, tbw - dHf, dHe, dHe, ref Ix_N, ref Wx_N, ref Sx_N, ref A_N, ref exN);
						if (bTwoSide)
						{
							// N's ex moves from its own back to the outer group's back, across the
							// outer weld dHe and the leg tw; Iy is then rebuilt from strips about
							// the combined centroid tmp.
							exN = exN + tw + dHe;
							A = A_Q + A_N;
							tmp = (A_N * exN + A_Q * exQ) / A;
							double d1 = tb - tmp;
							double delta = tmp - tw - dHe;
							double delta0 = tmp - dHe;
							double tmp0 = d1 * dHe * d1 * d1;
							double delta11 = delta - dHe;
							double tmp1 = (tmp * Hn * tmp * tmp - (H - dHf) * delta0 * delta0 * delta0 + tmp0)
							+ ((delta * delta1 * delta * delta) - (delta1 - dHe) * delta11 * delta11 * delta11 + tmp0);
							tmp1 = tmp1 / 3;
							Iy = tmp1;
							Wy = Math.Min(tmp1 / tmp, tmp1 / d1);
							Sy = (delta - dHe * 0.5) * (delta1 * dHe) + (delta11 * dHe * delta11 * 0.5) + ((tmp - dHe * 0.5) * (Hn * dHe) + delta0 * dHe * delta0 * 0.5);
							ex = tmp;
						}
						else
						{
							Iy = Ix_Q;
							Sy = Sx_Q;
							Wy = Wx_Q;
							A = A_Q;
							ex = exQ;
						}
						break;
					}
				case verfiSectionType.Sec_O:
				case verfiSectionType.Sec_OT:
					{
						double d = dHe * 2;
						// Round outlines: a ring of wall dHe around the tube, as in the x-axis
						// method.
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_OT, d + H, d + B, dHe, dHe, ref Iy, ref Wy, ref Sy, ref A, ref ex);
						break;
					}
				case verfiSectionType.Sec_TLL:
				case verfiSectionType.Sec_TSL:
				case verfiSectionType.Sec_TEL:
					{
						double Ix_Q = 0, Wx_Q = 0, Sx_Q = 0, A_Q = 0, exQ = 0;
						double Ix_N = 0, Wx_N = 0, Sx_N = 0, A_N = 0, exN = 0;
						double H1 = H - tf;
						double tb = B - tw;
						double bb = B - dHf - dHf;
						double Hn = H + dHe - dHf;
						double delta1 = H1 - dHf;
						double tbw = tb * 0.5;
						double dlw = tbw - dHf;
						// With tw = 0 the tee reduces to the outer flange-face strip bb = B −
						// 2·dHf; N is the inner L under one outstand and along one stem face.
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_TLL, Hn, bb, 0, dHe, ref Ix_Q, ref Wx_Q, ref Sx_Q, ref A_Q, ref exQ);
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_L, delta1, dlw, dHe, dHe, ref Ix_N, ref Wx_N, ref Sx_N, ref A_N, ref exN);
						if (bTwoSide)
						{
							// Both stem faces welded: each mirrored inner group is shifted tw/2 +
							// exN from the stem centreline, as in the H case.
							Iy = (Ix_N + A_N * (tw * 0.5 + exN) * (tw * 0.5 + exN)) * 2 + Ix_Q;
							Sy = A_N * (tw * 0.5 + exN) + Sx_Q;
							A = A_N * 2 + A_Q;
							tmp = B * 0.5 - dHf;
							ex = tmp;
							Wy = Iy / tmp;
						}
						else
						{
							// One side: coordinates start at the near tip of the outer strip, and
							// the inner group's back lies against the far stem face at tbw − dHf +
							// tw.
							exN = exN + tbw - dHf + tw;
							A = A_Q + A_N;
							tmp = (A_N * exN + A_Q * exQ) / A;
							double d1 = bb - tmp;
							double delta = tmp - (dlw + tw);
							double delta2 = delta - dHe;
							double tmp0 = d1 * dHe * d1 * d1;
							double tmp2 = tmp * dHe * tmp;
							double tmp1 = (delta * delta1 * delta * delta) - ((delta1 - dHe) * (delta2 * delta2 * delta2)) + tmp0 + (tmp * tmp2 + tmp0);
							tmp1 = tmp1 / 3;
							Iy = tmp1;
							Wy = Math.Min(tmp1 / tmp, tmp1 / d1);
							Sy = (delta - dHe * 0.5) * (delta1 * dHe) + (delta2 * dHe * delta2 * 0.5) + tmp2 * 0.5;
							ex = tmp;
						}

						break;
					}
				case verfiSectionType.Sec_Box:
					{
						double d = dHe * 2;
						Get_ButtWeld_WyIySy(verfiSectionType.Sec_Box, d + H, d + B, dHe, dHe, ref Iy, ref Wy, ref Sy, ref A, ref ex);
						break;
					}
			}
		}

		/// <summary>
		/// 最小焊缝计算长度 h * 8 且 大于等于40
		/// </summary>
		/// <param name="dHf"></param>
		/// <returns></returns>
		public static double GetLwMin(double dHf)
		{
			// Example: dHf = 4 gives 40, since 8 × 4 = 32 is below the floor; dHf = 6 gives 48.
			return Math.Max(dHf * 8, 40);
		}

		/// <summary>
		/// 最大焊缝计算长度 60 * hf
		/// </summary>
		/// <param name="dHf"></param>
		/// <returns></returns>
		public static double GetLwMax(double dHf)
		{
			// Example: dHf = 6 gives 360.
			return dHf * 60;
		}

		/// <summary>
		/// 角焊缝焊缝长度 计算长度为焊缝的实际长度减去2倍的焊脚尺寸
		/// 槽形构件仅有长边的角焊缝时，焊缝计算长度不应大于hf*60
		/// </summary>
		/// <param name="dHf"></param>
		/// <returns></returns>
		public static double GetAngleWeldLw(verfiSectionType sectType, double H, double B, double tw, double tf, double dHf, Boolean bTwoSide, Boolean bN)
		{
			double ret = 0;
			// The cap applies only to the long-side runs (bN false); bN true sums every run around
			// the outline with no cap.
			double tmpMax = dHf * 60;
			switch (sectType)
			{
				case verfiSectionType.Sec_H:
				case verfiSectionType.Sec_I:
				case verfiSectionType.Sec_TC:
					{
						if (bN)
						{
							if (bTwoSide)
							{
								// Two-side full run: two clear web heights, two outer flange runs
								// B − 2·dHf, and four inner runs (B − tw)/2 − dHf under the flange
								// outstands.
								ret = (H - tf * 2) * 2 + (B - dHf * 2) * 2 + ((B - tw) * 0.5 - dHf) * 4;
							}
							else
							{
								// One side: both outer flange runs, one web height and the two
								// inner runs on that side.
								ret = (B - dHf * 2) * 2 + (H - tf * 2) + ((B - tw) * 0.5 - dHf) * 2;
							}
						}
						else
						{
							if (bTwoSide)
							{
								// Example: H=200, tf=10, dHf=6 gives two-side 2 × 180 = 360, equal
								// to the 60·dHf cap, so it stands; dHf=5 would cap it at 300.
								ret = (H - tf * 2) * 2;
							}
							else
							{
								ret = H - tf * 2;
							}
							ret = Math.Min(ret, tmpMax);
						}
						break;
					}
				case verfiSectionType.Sec_C:
					{
						if (bN)
						{
							if (bTwoSide)
							{
								ret = H - tf * 2 + ((B - dHf) * 2 + H) + (B - tw - dHf) * 2;
							}
							else
							{
								ret = (B - dHf) * 2 + H;
							}
						}
						else
						{
							if (bTwoSide)
							{
								ret = H - tf * 2 + H;
							}
							else
							{
								ret = H;
							}
							ret = Math.Min(ret, tmpMax);
						}
						break;
					}
				case verfiSectionType.Sec_L:
				case verfiSectionType.Sec_EL:
					{
						if (bN)
						{
							if (bTwoSide)
							{
								ret = H - dHf + (B - dHf) + (H - tf - dHf) + ((B - tw - dHf));
							}
							else
							{
								ret = H - dHf + (B - dHf);
							}
						}
						else
						{
							if (bTwoSide)
							{
								ret = H - tf - dHf + (H - dHf);
							}
							else
							{
								ret = H - dHf;
							}
							ret = Math.Min(ret, tmpMax);
						}
						break;
					}
				case verfiSectionType.Sec_O:
				case verfiSectionType.Sec_OT:
					{
						// Round outlines return the circumference π·B whatever bN, bTwoSide and
						// dHf are, with no cap.
						ret = B * Math.PI;
						break;
					}
				case verfiSectionType.Sec_TLL:
				case verfiSectionType.Sec_TSL:
				case verfiSectionType.Sec_TEL:
					{
						if (bN)
						{
							if (bTwoSide)
							{
								ret = B - dHf * 2 + (H - tf - dHf) * 2 + ((B - tw) * 0.5 - dHf) * 2;
							}
							else
							{
								ret = B - dHf * 2 + (H - tf - dHf) + ((B - tw) * 0.5 - dHf);
							}
						}
						else
						{
							if (bTwoSide)
							{
								ret = (H - tf - dHf) * 2;
							}
							else
							{
								ret = H - tf - dHf;
							}
							ret = Math.Min(ret, tmpMax);
						}
						break;
					}
				case verfiSectionType.Sec_Box:
					{
						if (bN)
						{
							if (bTwoSide)
							{
								// Box runs are full side lengths with no dHf deduction.
								ret = H * 2 + B * 2;
							}
							else
							{
								ret = H + B;
							}
						}
						else
						{
							if (bTwoSide)
							{
								ret = H * 2;
							}
							else
							{
								ret = H;
							}
							ret = Math.Min(ret, tmpMax);
						}
						break;
					}
				default:
					// Unlisted section types return 0.
					break;
			}

			return ret;
		}

		/// <summary>
		/// 侧焊焊缝长度
		/// </summary>
		/// <param name="H"></param>
		/// <param name="dOverlapLen"></param>
		/// <param name="dHf"></param>
		/// <param name="bAroundWeld"></param>
		/// <returns></returns>
		public static double GetOverlapAngleWeldLw(double H,double dOverlapLen,double dHf, Boolean bAroundWeld)
		{
			// With bAroundWeld, the run is two side welds of dOverlapLen plus an end weld of H,
			// with 2·dHf deducted once for the whole run. Otherwise each of the two side welds
			// loses 2·dHf. Example: H=100, dOverlapLen=150, dHf=6 gives 388 around and 276 sides
			// only.
			if (bAroundWeld)
			{
				return dOverlapLen * 2 + H - dHf * 2;
			}
			else
			{
				return (dOverlapLen - dHf * 2) * 2;
			}
		}

		/// <summary>
		/// 材料和焊缝强度
		/// </summary>
		/// <returns></returns>
		public static double MatWeldStrengthfGB2017(EnWeldRodType enRodType, EnWeldQualityType enWeldQuailty,
			EnStlType enStlType, EnStrehType enStrehType, Double dMaxThk)
		{
			// Default for a steel type not matched below. The ffw, fuw and fuf kinds depend only
			// on grade and, for the higher grades, rod type. Every other kind is chosen by
			// thickness band: fcw gives one value, and ftw gives it or a lower one for
			// WELD_QUALITY_III. Any remaining kind gives the band's smallest figure.
			double ret = 160;

			if (EnStlType.STL_TYPE_Q235 == enStlType)
			{
				//Q235
				if (EnStrehType.STREH_TYPE_ffw == enStrehType)
				{
					ret = 160; 
				}
				else if (EnStrehType.STREH_TYPE_fuw == enStrehType)
				{
					ret = 415; 
				}
				else if (EnStrehType.STREH_TYPE_fuf == enStrehType)
				{
					ret = 240;
				}
				else
				{
					// The bands are (0, 16], (16, 40] and everything else. The 0.0001 tolerance
					// keeps a thickness such as 16.00005 in the first band, and a thickness of 0
					// or less falls to the last. Example: dMaxThk = 20 with fcw gives 205.
					if (dMaxThk > 0 && dMaxThk < 16 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 215;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 185;
							}
							else
							{
								ret = 215;
							}
						}
						else
						{
							ret = 125;
						}
					}
					else if (dMaxThk > 16 && dMaxThk < 40 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 205;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 175;
							}
							else
							{
								ret = 205;
							}
						}
						else
						{
							ret = 120;
						}
					}
					else
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 200;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 170;
							}
							else
							{
								ret = 200;
							}
						}
						else
						{
							ret = 115;
						}
					}
				}

			}
			else if (EnStlType.STL_TYPE_Q345 == enStlType || EnStlType.STL_TYPE_Q355 == enStlType)
			{
				// Q345 and Q355 share one table; fuw and fuf take the higher figure only for E55
				// rods.
				if (EnStrehType.STREH_TYPE_ffw == enStrehType)
				{
					ret = 200; 
				}
				else if (EnStrehType.STREH_TYPE_fuw == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 540;
					}
					else
					{
						ret = 480;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuf == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 315;
					}
					else
					{
						ret = 280;
					}
				}
				else
				{
					// Five bands here, with upper limits 16, 40, 63 and 80, then everything above.
					if (dMaxThk > 0 && dMaxThk < 16 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 305;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 260;
							}
							else
							{
								ret = 305;
							}
						}
						else
						{
							ret = 175;
						}
					}
					else if (dMaxThk > 16 && dMaxThk < 40 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 295;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 250;
							}
							else
							{
								ret = 295;
							}
						}
						else
						{
							ret = 170;
						}
					}
					else if (dMaxThk > 40 && dMaxThk < 63 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 290;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 245;
							}
							else
							{
								ret = 290;
							}
						}
						else
						{
							ret = 165;
						}
					}
					else if (dMaxThk > 63 && dMaxThk < 80 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 280;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 240;
							}
							else
							{
								ret = 280;
							}
						}
						else
						{
							ret = 160;
						}
					}
					else
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 270;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 230;
							}
							else
							{
								ret = 270;
							}
						}
						else
						{
							ret = 155;
						}
					}
				}
			}
			else if (EnStlType.STL_TYPE_Q390 == enStlType)
			{
				if (EnStrehType.STREH_TYPE_ffw == enStrehType)
				{
					// From Q390 on, the ffw value also depends on rod type.
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 220;
					}
					else
					{
						ret = 200;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuw == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 540;
					}
					else
					{
						ret = 480;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuf == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 315;
					}
					else
					{
						ret = 280;
					}
				}
				else
				{
					if (dMaxThk > 0 && dMaxThk < 16 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 345;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 295;
							}
							else
							{
								ret = 345;
							}
						}
						else
						{
							ret = 200;
						}
					}
					else if (dMaxThk > 16 && dMaxThk < 40 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 330;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 280;
							}
							else
							{
								ret = 330;
							}
						}
						else
						{
							ret = 190;
						}
					}
					else if (dMaxThk > 40 && dMaxThk < 63 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 310;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 265;
							}
							else
							{
								ret = 310;
							}
						}
						else
						{
							ret = 180;
						}
					}
					else
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 295;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 250;
							}
							else
							{
								ret = 295;
							}
						}
						else
						{
							ret = 170;
						}
					}
				}
			}
			else if (EnStlType.STL_TYPE_Q420 == enStlType)
			{
				if (EnStrehType.STREH_TYPE_ffw == enStrehType)
				{
					// Q420 and Q460 test for E60 rather than E55. GetWeldRodType never returns
					// E60, so a rod obtained from it selects the lower figures here.
					if (EnWeldRodType.WELDROD_TYPE_E60 == enRodType)
					{
						ret = 240;
					}
					else
					{
						ret = 220;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuw == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E60 == enRodType)
					{
						ret = 590;
					}
					else
					{
						ret = 540;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuf == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E60 == enRodType)
					{
						ret = 340;
					}
					else
					{
						ret = 315;
					}
				}
				else
				{
					if (dMaxThk > 0 && dMaxThk < 16 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 375;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 320;
							}
							else
							{
								ret = 375;
							}
						}
						else
						{
							ret = 215;
						}
					}
					else if (dMaxThk > 16 && dMaxThk < 40 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 355;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 300;
							}
							else
							{
								ret = 355;
							}
						}
						else
						{
							ret = 205;
						}
					}
					else if (dMaxThk > 40 && dMaxThk < 63 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 320;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 270;
							}
							else
							{
								ret = 320;
							}
						}
						else
						{
							ret = 185;
						}
					}
					else
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 305;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 260;
							}
							else
							{
								ret = 305;
							}
						}
						else
						{
							ret = 175;
						}
					}
				}
			}
			else if (EnStlType.STL_TYPE_Q460 == enStlType)
			{
				if (EnStrehType.STREH_TYPE_ffw == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E60 == enRodType)
					{
						ret = 240;
					}
					else
					{
						ret = 220;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuw == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E60 == enRodType)
					{
						ret = 590;
					}
					else
					{
						ret = 540;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuf == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E60 == enRodType)
					{
						ret = 340;
					}
					else
					{
						ret = 315;
					}
				}
				else
				{
					if (dMaxThk > 0 && dMaxThk < 16 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 410;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 350;
							}
							else
							{
								ret = 410;
							}
						}
						else
						{
							ret = 235;
						}
					}
					else if (dMaxThk > 16 && dMaxThk < 40 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 390;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 330;
							}
							else
							{
								ret = 390;
							}
						}
						else
						{
							ret = 225;
						}
					}
					else if (dMaxThk > 40 && dMaxThk < 63 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 355;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 300;
							}
							else
							{
								ret = 355;
							}
						}
						else
						{
							ret = 205;
						}
					}
					else
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 340;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 290;
							}
							else
							{
								ret = 340;
							}
						}
						else
						{
							ret = 195;
						}
					}
				}
			}
			else if (EnStlType.STL_TYPE_Q345GJ == enStlType)
			{
				if (EnStrehType.STREH_TYPE_ffw == enStrehType)
				{
					ret = 200; 
				}
				else if (EnStrehType.STREH_TYPE_fuw == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 540;
					}
					else
					{
						ret = 480;
					}
				}
				else if (EnStrehType.STREH_TYPE_fuf == enStrehType)
				{
					if (EnWeldRodType.WELDROD_TYPE_E55 == enRodType)
					{
						ret = 315;
					}
					else
					{
						ret = 280;
					}
				}
				else
				{
					// Q345GJ has its own band limits of 35 and 50.
					if (dMaxThk > 0 && dMaxThk < 35 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 310;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 265;
							}
							else
							{
								ret = 310;
							}
						}
						else
						{
							ret = 180;
						}
					}
					else if (dMaxThk > 35 && dMaxThk < 50 + 0.0001)
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 290;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 245;
							}
							else
							{
								ret = 290;
							}
						}
						else
						{
							ret = 170;
						}
					}
					else
					{
						if (EnStrehType.STREH_TYPE_fcw == enStrehType)
						{
							ret = 285;
						}
						else if (EnStrehType.STREH_TYPE_ftw == enStrehType)
						{
							if (EnWeldQualityType.WELD_QUALITY_III == enWeldQuailty)
							{
								ret = 240;
							}
							else
							{
								ret = 285;
							}
						}
						else
						{
							ret = 165;
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// 焊条型号
		/// </summary>
		/// <returns></returns>
		public static EnWeldRodType GetWeldRodType(EnStlType eStlType)
		{
			// Steel types not listed return WELDROD_TYPE_NULL.
			EnWeldRodType eRodType = EnWeldRodType.WELDROD_TYPE_NULL;
			switch (eStlType)
			{
				case EnStlType.STL_TYPE_Q235:
					{
						eRodType = EnWeldRodType.WELDROD_TYPE_E43;
						break;
					}
				case EnStlType.STL_TYPE_Q345:
				case EnStlType.STL_TYPE_Q355:
				case EnStlType.STL_TYPE_Q390:
					{
						eRodType = EnWeldRodType.WELDROD_TYPE_E50;
						break;
					}
				case EnStlType.STL_TYPE_Q420:
				case EnStlType.STL_TYPE_Q460:
					{
						eRodType = EnWeldRodType.WELDROD_TYPE_E55;
						break;
					}
				case EnStlType.STL_TYPE_Q345GJ:
					{
						eRodType = EnWeldRodType.WELDROD_TYPE_E50;
						break;
					}
			}
			return eRodType;
		}

		/// <summary>
		/// 将焊条类型转化为字符串
		/// </summary>
		/// <returns></returns>
		public static  string GetWeldRodTypeStr(EnWeldRodType eRodType)
		{
			// "E43" is also the result for WELDROD_TYPE_NULL and any type not listed.
			string strTmp = "E43";

            switch (eRodType)
			{
				case EnWeldRodType.WELDROD_TYPE_E43:
				{
						strTmp = "E43";
						break;
				}
				case EnWeldRodType.WELDROD_TYPE_E50:
				{
						strTmp = "E50";
						break;
				}
				case EnWeldRodType.WELDROD_TYPE_E55:
				{
						strTmp = "E55";
						break;
				}
				case EnWeldRodType.WELDROD_TYPE_E60:
				{
						strTmp = "E60";
						break;
				}
			}
			return strTmp;
		}
	}
}
