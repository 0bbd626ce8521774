using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Xunit;

namespace JW_Scheduler.Tests
{
    public class RegistrationTests
    {
        // A key string that was not made with the registration unlock code (Config.json keeps it empty) gives no licence:
        // the key reads as an error, with no expiry date and licensed to no one.
        [Theory]
        [InlineData("JWSv5_VGhpcyBpcyBub3QgYSByZWdpc3RyYXRpb24ga2V5", "")]
        [InlineData("JWSv4_VGhpcyBpcyBub3QgYSByZWdpc3RyYXRpb24ga2V5", "")]
        public void KeyNotMadeWithTheUnlockCode_ReadsAsError(string keyString, string unlockCode)
        {
            // Both key prefixes, v5 and v4, must read as errors with an empty unlock code.
            RegistrationKey key = new RegistrationKey(keyString, unlockCode);

            Assert.Equal(RegistrationKeyTypes.Error, key.Type);
            // ExpiryDate keeps its type's default value.
            Assert.Equal(default, key.ExpiryDate);
            Assert.Equal("", key.LicensedTo);
            // An error key still carries a message.
            Assert.False(string.IsNullOrEmpty(key.ErrorMessage));
        }
    }
}
