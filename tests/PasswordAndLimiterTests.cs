/*
 * Checks the random password builder for length, distinct characters, which character sets it uses
 * and the order of those sets. Also checks the login and SMS failure limiters: counting, clearing,
 * changing limits, and counting from many threads at once. The limiter test changes process-wide
 * limits and restores them in finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class PasswordTests
    {
        [Fact]
        public void DefaultPasswordHasTheLengthNoRepeatsAndEverySet()
        {
            var password = UsKPasswordTools.UsGetPassword(12);
            Assert.Equal(12, password.Length);
            // A distinct count equal to the length means no character appears twice.
            Assert.Equal(12, password.Distinct().Count());
            // The first four positions take one character of each set in turn.
            Assert.True(char.IsDigit(password[0]));
            Assert.True(char.IsLower(password[1]));
            Assert.True(char.IsUpper(password[2]));
            Assert.False(char.IsLetterOrDigit(password[3]));
        }

        [Fact]
        public async Task LongPasswordsMoveOnToUnusedSetsThenRepeat()
        {
            // Runs off the test thread so that a hang shows up as a failure after ten seconds
            // instead of blocking the run.
            var task = Task.Run(() => (Long: UsKPasswordTools.UsGetPassword(60), Digits: UsKPasswordTools.UsGetPassword(12, true, false, false, false)));
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(10000)));
            var (longOne, digits) = await task;
            Assert.Equal(60, longOne.Distinct().Count());
            // Only ten digits exist, so a twelve-character digits-only password must repeat some.
            Assert.Equal(12, digits.Length);
            Assert.All(digits, c => Assert.True(char.IsDigit(c)));
        }

        [Fact]
        public void DisabledSetsAreLeftOut()
        {
            var password = UsKPasswordTools.UsGetPassword(20, _tschar: false);
            Assert.Equal(20, password.Distinct().Count());
            Assert.All(password, c => Assert.True(char.IsAsciiLetterOrDigit(c)));
            Assert.Contains(password, char.IsDigit);
            Assert.Contains(password, char.IsLower);
            Assert.Contains(password, char.IsUpper);
        }

        [Fact]
        public void DoubleQuoteIsStrippedFromACustomSymbolSet()
        {
            // Only the custom symbol set is enabled. Once the quote is removed two characters are
            // left, and a length of two uses both of them.
            var password = UsKPasswordTools.UsGetPassword(2, false, false, false, true, "x\"y");
            Assert.Equal("xy", string.Concat(password.OrderBy(c => c)));
        }
    }

    // The limits are process-wide, like the settings file that also sets them.
    [Collection("Language")]
    public class LimiterTests
    {
        [Fact]
        public async Task KeysAreAllowedUntilTheirFailuresPassTheMaximum()
        {
            // The first number is the login limit and the second is the SMS limit. The checks
            // below show this: two login failures are still allowed and a third is not, while two
            // SMS failures already pass the SMS limit of 1.
            UsKSafeTools.KUsSafeToolInit(2, 1);
            try
            {
                var login = UsKSafeTools.GetInstance_Login();
                var sms = UsKSafeTools.GetInstance_SMS();
                var key = Guid.NewGuid().ToString("N");
                var other = Guid.NewGuid().ToString("N");

                login.UsSafe_SetCountAdd(key);
                login.UsSafe_SetCountAdd(key);
                Assert.True(login.UsSafe_GetCount(key));
                login.UsSafe_SetCountAdd(key);
                Assert.False(login.UsSafe_GetCount(key));
                // Login and SMS keep separate counts, so the same key is still allowed for SMS.
                Assert.True(sms.UsSafe_GetCount(key));

                login.UsSafe_Clear(key);
                Assert.True(login.UsSafe_GetCount(key));

                sms.UsSafe_SetCountAdd(key);
                sms.UsSafe_SetCountAdd(key);
                Assert.False(sms.UsSafe_GetCount(key));
                UsKSafeTools.KUsSafeToolInit(2, 5);
                // Raising the SMS limit to 5 frees the key at once, so the limit is read when a
                // key is checked, not when failures are counted.
                Assert.True(sms.UsSafe_GetCount(key));

                login.UsSafe_SetCountAdd(key);
                login.UsSafe_SetCountAdd(key);
                login.UsSafe_SetCountAdd(key);
                login.UsSafe_SetCountAdd(other);
                login.UsSafe_SetCountAdd(other);
                login.UsSafe_SetCountAdd(other);
                Assert.False(login.UsSafe_GetCount(other));
                // ClearAll empties every key of this limiter.
                login.UsSafe_ClearAll();
                Assert.True(login.UsSafe_GetCount(key));
                Assert.True(login.UsSafe_GetCount(other));

                // Failures counted at the same time on several threads are all kept.
                UsKSafeTools.KUsSafeToolInit(1, 1);
                // Eight long-running tasks each count a separate share of the 50000 keys (t, t+8,
                // ...), and a second pass then counts every key once more. Each key should end
                // with two failures against a limit of 1. A lost update would leave some key at 1,
                // and that key would still be allowed.
                await Task.WhenAll(Enumerable.Range(0, 8).Select(t => Task.Factory.StartNew(() =>
                {
                    for (var i = t; i < 50000; i += 8)
                        login.UsSafe_SetCountAdd(key + i);
                }, TaskCreationOptions.LongRunning)));
                for (var i = 0; i < 50000; i++)
                    login.UsSafe_SetCountAdd(key + i);
                Assert.All(Enumerable.Range(0, 50000), i => Assert.False(login.UsSafe_GetCount(key + i)));
            }
            finally
            {
                // Puts the limits back to 50 and 10 so later tests in the process see them.
                UsKSafeTools.KUsSafeToolInit(50, 10);
            }
        }
    }
}
