using System;
using PELMEDEX;
using Xunit;

namespace PELMEDEX.Tests
{
    public class GuardTests
    {
        [Fact]
        public void NullArgumentIsRefusedWithItsName()
        {
            var ex = Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNull(null, "value"));
            Assert.Equal("value", ex.ParamName);
        }
    }
}
