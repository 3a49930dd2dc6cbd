/*
 * Height difference symbol rules, each a distinct power of two, so 2 | 16 = 18 holds two rules at
 * once.
 */
namespace Welvidor.BelviLix.Utils
{
	enum HeightDifferenceSymbolRules
	{
		BendAngleAny = 1,
		BendAngleRange5To85 = 2,
		BendAngleRange15To90 = 4,
		InclinedBendPlane = 8,
		UperVerticalPipe = 16,
		LowerVerticalPipe = 32,
		LowerCnctrNoSlope = 64,
		LowerCnctr8perMilleLessNegtvSlope = 128,
		LowerCnctrPostvSlope = 256,
		BothCnctrNegativeSlope = 512,
		NotFittingCategory = 1024,
		NotElbowPartType = 2048
	}
}
