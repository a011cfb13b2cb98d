/*
 * Builds the signed form body for the client endpoints. Parameters are walked in the dictionary's
 * sorted order, joined into one unseparated string with a fixed suffix, hashed with MD5 to
 * uppercase hex, and appended as the sign field.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;


namespace tieba.util
{
    public class Encrypt
    {
        //将字典排序后拼接字符串加密
        public static string encryptSign(SortedDictionary<string, string> datas)
        {
            StringBuilder signInput = new StringBuilder();
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> parameterPair in datas)
            {

                // The hashed string has no separators between pairs, while the body joins them
                // with "&". For example, {kw=a, tbs=b} hashes "kw=atbs=btiebaclient!!!" and yields
                // "kw=a&tbs=b&sign=" followed by 32 hex characters. Values are not URL-encoded.
                signInput.Append(parameterPair.Key).Append("=").Append(parameterPair.Value);
                body.Append(parameterPair.Key).Append("=").Append(parameterPair.Value).Append("&");

            }
            // Because the suffix is always appended, the hash input is never empty, so MD5Encrypt
            // never returns null here.
            signInput.Append("tiebaclient!!!");
            string signBody = MD5Encrypt(signInput.ToString(), new UTF8Encoding());
            body.Append("sign").Append("=").Append(signBody);
            return body.ToString();
        }
        /// <summary>
        /// 传入明文返回大写的Md5加密数据
        /// </summary>
        public static string MD5Encrypt(string input, Encoding encode)
        {
            // Null or empty input returns null instead of a hash.
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            byte[] hash = new MD5CryptoServiceProvider().ComputeHash(encode.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; ++i)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16 MD5 bytes become 32
                // characters before ToUpper.
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString().ToUpper();
        }
    }
}
