/*
 * Runs each Guard method through a passing case, a failing case, or both, and checks the exception
 * type and, where shown, the parameter name. Colour is a plain enum and Access is a Flags enum, so
 * the enum guards can be seen accepting a combination of defined flags but rejecting a bit no
 * member has.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class GuardTests
    {
        public enum Colour { Red = 1, Green = 2 }

        [Flags]
        public enum Access { Read = 1, Write = 2 }

        [Fact]
        public void GuardsThrowTheRightExceptionForEachBrokenRule()
        {
            Assert.Equal("value", Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNull(null, "value")).ParamName);
            Guard.ArgumentIsValidEnumValue(Colour.Green, "colour");
            // 7 is not a Colour member, so the check throws, and the parameter name appears both
            // in ParamName and in the message.
            var badEnum = Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentIsValidNonFlagsEnumValue((Colour)7, "colour"));
            Assert.Equal("colour", badEnum.ParamName);
            Assert.Contains("colour", badEnum.Message);
            var empty = Assert.Throws<ArgumentException>(() => Guard.ArgumentNotNullOrEmptyString("", "name"));
            Assert.Equal("name", empty.ParamName);
            Assert.Contains("name", empty.Message);
            // The range includes both ends: 10 passes against 0 to 10, and 11 fails.
            Guard.ArgumentInRange(10, "count", 0, 10);
            Assert.Equal("count", Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentInRange(11, "count", 0, 10)).ParamName);
            // Zero counts as non-negative but not as positive.
            Guard.ArgumentIsNonNegative(0, "index");
            Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentIsPositive(0, "size"));
            // An empty collection is reported as InvalidOperationException, not as an argument
            // exception.
            Assert.Throws<InvalidOperationException>(() => Guard.CollectionNotEmpty<int>(new List<int>(), "items"));
            Assert.Throws<ArgumentNullException>(() => Guard.ArgumentCollectionMembersNotNull(new[] { "a", null }, "items"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Guard.CanUseCopyTo(new int[4], 2, 3));
            // Read | Write is 3, which is made only of defined bits, so it is accepted; 4 sets a
            // bit that no member has.
            Guard.ArgumentIsValidEnumValue(Access.Read | Access.Write, "access");
            Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentIsValidEnumValue((Access)4, "access"));
        }
    }
}
