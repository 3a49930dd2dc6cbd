/*
 * Checks the engine's catalogue queries. It covers breaker choices narrowing step by step from
 * usage to trip-unit rating, the ranges and switchgear solutions tied to a named breaker of a
 * calculated project, and the value lists a solution config asks for. It also covers the tripping
 * curve, discrimination and cascading between two breakers. Each query takes a NetCircuitBreaker
 * whose chosen fields (range, designation, rating, pole, protection) restrict the next list, so
 * one breaker description is built once and passed to every query.
 */
using System.Linq;
using EcodialCalculationEngine;
using JaldeMex.CustomerSoftware.SRP.CurveAccessor;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xunit;

namespace JaldeMex.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void BreakerChoicesNarrowFromRangeToTripUnitRating()
        {
            var engine = new CalculationEngine();
            // Every selection field is filled in, so each query below is narrowed by all the
            // earlier choices. Voltage is left unset so the default asserted at the end can be
            // seen.
            var cb = new NetCircuitBreaker { StandardTypeOf = "Industrial", Range = "MouldedRange", BreakerDesignation = "MF36", Rating = "250", Pole = "Poles_4P4d", CtcDesignation = "TM" };

            Assert.Contains(UsageTypes.Industrial, engine.GetCircuitBreakerUsages());
            Assert.Contains("MouldedRange", engine.GetCircuitBreakerRanges(cb));
            // A fixed range and designation leave exactly one breaker, so the whole list is
            // compared rather than checked for one member.
            Assert.Equal(new[] { "MF36" }, engine.GetCircuitBreakerBreakers(cb));
            // Ratings come back as doubles: the frame rating given as the text "250" appears as
            // 250.0. The same 250 bounds the trip-unit list below, whose lowest entry is 0.4 × 250
            // = 100.
            Assert.Contains(250.0, engine.GetCircuitBreakerRatings(cb));
            Assert.Contains(PoleTypes.Poles_4P4d, engine.GetCircuitBreakerPoles(cb));
            // Assert.Equal on arrays compares order as well as members, so the protections must
            // come back as TM before EL.
            Assert.Equal(new[] { "TM", "EL" }, engine.GetCircuitBreakerProtections(cb));
            // Trip unit ratings from 40 % of the frame up to the frame.
            Assert.Equal(new[] { 100.0, 125, 160, 200, 250 }, engine.GetCircuitBreakerProtectionRatings(cb));
            // A breaker given no voltage is looked up at 400 V.
            Assert.Equal(400, cb.Voltage);
        }

        [Fact]
        public void CompatibleRangesComeFromTheSizingOfTheNamedBreaker()
        {
            // This overload takes a usage, a project, a flag and a name written as name and handle
            // ("Q2|2B"). It derives the ranges from how that breaker came out in the project.
            var ranges = new CalculationEngine().GetCircuitBreakerRanges("Industrial", CalculationTests.TinyProject(), true, "Q2|2B");

            // All three ranges come back, in this order, although only one range is used by the
            // breaker.
            Assert.Equal(new[] { "MiniRange", "MouldedRange", "AirRange" }, ranges);
        }

        [Fact]
        public void SwitchgearSolutionsOfANamedBreakerAfterCalculation()
        {
            // Each solution is one text of range, designation, curve, rating and pole joined by "
            // - ". The first one is the smallest breaker that fits Q2.
            var solutions = new CalculationEngine().GetSwitchGearSolutions(CalculationTests.TinyProject(), "Q2|2B");

            // 36 A and 25 kA: the catalogue breakers from 40 A up, three-phase and neutral.
            Assert.Equal("MiniRange - MR25 - C - 40A - 4P4d", solutions[0]);
            // No solution may name MR10 anywhere in its text, not only in first place.
            Assert.DoesNotContain(solutions, s => s.Contains("MR10"));
        }

        [Fact]
        public void SolutionValuesFollowTheAskedList()
        {
            var engine = new CalculationEngine();
            // One config serves several queries: only GetCircuitBreakerValuesEnum changes between
            // calls, and it is set to the enum member's name as text.
            var param = new CircuitBreakerSolutionConfig { Language = "en-GB", RegulationArea = "IEC", Standard = "Industrial", Range = "MouldedRange", BreakingDesignation = "MF36", Rating = 160 };

            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.RangesList.ToString();
            // The ranges list is not narrowed by the Range already set in the config: all three
            // ranges come back.
            Assert.Equal(new[] { "MiniRange", "MouldedRange", "AirRange" }, engine.GetCircuitBreakerSolutionValues(param));
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.PolesCountList.ToString();
            // Pole counts come back as bare codes such as "3P3d", without the "Poles_" prefix that
            // NetCircuitBreaker.Pole carries.
            Assert.Equal(new[] { "3P3d", "4P3d", "4P4d" }, engine.GetCircuitBreakerSolutionValues(param));
            // Switch ranges take no config at all and hold a single entry.
            Assert.Equal(new[] { "SwitchRange" }, engine.GetSwitchRangeValues());
        }

        [Fact]
        public void CurveAndSelectivityOfTwoBreakers()
        {
            var engine = new CalculationEngine();
            var upstream = new NetCircuitBreaker { StandardTypeOf = "Industrial", Range = "MouldedRange", BreakerDesignation = "MF36", Rating = "250", Pole = "Poles_4P4d", CtcDesignation = "TM", TripUnitRating = "250" };
            // The downstream breaker is a 16 A MiniRange breaker with curve C, far smaller than
            // the 250 A upstream one. Each breaker's trip unit is set to its full frame rating.
            var downstream = new NetCircuitBreaker { StandardTypeOf = "Industrial", Range = "MiniRange", BreakerDesignation = "MR25", Rating = "16", Pole = "Poles_4P4d", CtcDesignation = "C", TripUnitRating = "16" };

            // Only the first two points are compared; by the assertion they lie on the thermal
            // part of the curve.
            var points = engine.GetCurvePointsList(downstream);
            // The thermal part falls as the current rises.
            Assert.True(points[0].X < points[1].X && points[0].Y > points[1].Y);

            // The first argument is the upstream breaker and the second the downstream one;
            // swapping them is checked two lines below.
            var result = engine.GetDiscriminationResult(upstream, downstream);
            // The 250 A breaker trips magnetically from 2 kA, below the 25 kA the 16 A breaker can break: partial.
            Assert.Equal(DiscriminationStates.Partial, result.Discrimination);
            // ILimit carries the 2000 A named above, the current below which discrimination holds.
            Assert.Equal(2000, result.ILimit);
            // With the roles swapped, the 250 A breaker would sit downstream of the 16 A one, and
            // no discrimination is found.
            Assert.Equal(DiscriminationStates.None, engine.GetDiscriminationResult(downstream, upstream).Discrimination);

            // Upstream partners of the 16 A breaker start at 1.6 times its rating; cascading needs a higher breaking capacity.
            Assert.All(engine.GetDiscriminationUpStreamCb(downstream), d => Assert.True(double.Parse(d.RatingRange.Split('-')[0], System.Globalization.CultureInfo.InvariantCulture) >= 25.6));
            // Cascading partners come back as designations, in this order.
            Assert.Equal(new[] { "MF36", "AR65" }, engine.GetCascadingUpStreamCb(downstream));
        }
    }
}
