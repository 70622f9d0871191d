using System;
using Cysaria.Consumer.Mobile.Common.Models;
using Xunit;

namespace Cysaria.Consumer.Mobile.Tests
{
    /// <summary>
    /// The rules sign-in rests on: when a stored token counts as expired, and the form body sent
    /// to the token endpoint.
    /// </summary>
    public class SignInRulesTests
    {
        [Fact]
        public void TokenExpiresTenMinutesBeforeItsLifetimeEnds()
        {
            var token = new TokensData { ExpiresIn = 3600 };

            token.Created = DateTime.Now.AddMinutes(-49);
            Assert.False(token.IsExpired());

            token.Created = DateTime.Now.AddMinutes(-51);
            Assert.True(token.IsExpired());
        }

        [Fact]
        public void QueryStringLeavesOutNullFieldsAndEscapesValues()
        {
            var loginData = new LoginData
            {
                username = "+1 555&0100",
                password = "12=34",
                grant_type = "password",
                scope = "openid profile"
            };

            Assert.Equal("username=%2B1%20555%260100&password=12%3D34&grant_type=password&scope=openid%20profile", loginData.ToQueryString());
        }
    }
}
