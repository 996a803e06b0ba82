/*
 * Reads the reply to sitting at a table: seat, roles, chips brought in, identity, avatar, club,
 * gift and verification fields. getPlayer gathers the identity, balance, avatar, star count and
 * seat into a new Player, while the club, gift, union and role values are not part of it.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class JoinGameTableResponse : BaseResponse
    {
        public JoinGameTableResponse() : 
            base()
        {
        }

        public int getSeatNo()
        {
            // Returned as sent, without Player.convertSite.
            return getBodyIntValue("SEAT_NO");
        }

        public int getUserRoles()
        {
            // USER_ROLES is returned as a raw integer, and its values are not interpreted here.
            return getBodyIntValue("USER_ROLES");
        }

        public long getMoneyTaken()
        {
            return getBodyLongValue("MONEY_TAKEN");
        }

        public int getStarCount()
        {
            return getBodyIntValue("STAR_COUNT");
        }

        public string getClubName()
        {
            return getBodyStringValue("CLUB_NAME");
        }

        public string getUserName()
        {
            return getBodyStringValue("USERNAME");
        }

        public int getPlayerID()
        {
            return getBodyIntValue("PLAYER_ID");
        }

        public bool getRunning()
        {
            // True only when GAME_RUNNING equals 1.
            return getBodyIntValue("GAME_RUNNING") == 1 ? true : false;
        }

        public int getUnionID()
        {
            return getBodyIntValue("UNION_ID");
        }
        /**
         * 获得赠送礼物的用户
         * @return 赠送礼物的用户
         */
        public string getGiftFromUser()
		{
			return getBodyStringValue("GIFT_FROM_USER");
		}
        /**
         * 获得礼物的名字
         * @return 礼物的名字
         */
        public string getGiftName()
		{
			return getBodyStringValue("GIFT_NAME");
		}
        /**
         * 玩家头像的缩略图URL
         * @return USER_THUMBNAIL_URL
         */
        public string getUserThumbnailURL()
		{
			return getBodyStringValue("USER_THUMBNAIL_URL");
		}
        /**
         * 玩家头像的缩略图编码
         * @return USER_THUMBNAIL_CODE
         */
        public int getUserThumbnailCode()
		{
			return getBodyIntValue("USER_THUMBNAIL_CODE");
		}
        public string getThumbnailURL()
		{
			return string.Empty;
		}
        /**
         * 礼物的ID
         * @return 礼物的ID
         */
        public int getGiftID()
		{
			return getBodyIntValue("GIFT_ID");
		}
        /**
         * 俱乐部的ID
         * @return 俱乐部的ID
         */
        public int getClubID()
		{
			return getBodyIntValue("CLUB_ID");
		}
        /**
         * 俱乐部的LOGO
         * @return 俱乐部的LOGO
         */
        public int getClubLogo()
		{
			return getBodyIntValue("CLUB_LOGO");
		}
        /**
         * @return 是否实名验证
         */
        public int getVerifiedType()
		{
            // Returned as the raw integer even though its comment reads as a yes-or-no.
            return getBodyIntValue("VERIFIED_TYPE");
		}
        public string getUserNick()
        {
            return getBodyStringValue("USERNICK");
        }
        private bool getGender()
        {
            bool gender = true;
            return gender;
        }

        public Player getPlayer()
        {
            // Fills a fresh Player from this reply. MONEY_TAKEN becomes the balance, and SEAT_NO
            // goes to setSite as sent, together with true. Gender comes from getGender, which
            // always gives true, and the avatar URL is USER_THUMBNAIL_URL rather than
            // getThumbnailURL.
            Player player = new Player();
            player.setID(getPlayerID());
            player.setName(getUserName());
            player.setNick(getUserNick());
            player.setBalance(getMoneyTaken());

            player.setThumbnailCode(getUserThumbnailCode());
            player.setThumbnailURL(getUserThumbnailURL());
            player.setStarCount(getStarCount());
            player.setSite(getSeatNo(), true);
            player.setGender(getGender());
            return player;
        }
    }
}
