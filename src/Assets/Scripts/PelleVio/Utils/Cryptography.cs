/*
 * Encrypts outgoing request data with an RSA public key read from a PEM text resource and packs
 * the results into a Unity form. The constructor loads the resource, keeps its base64 body in
 * buzzstring and parses the key object. DoEncrypt refuses to run while buzzstring is empty, so
 * construction must succeed first. EncryptForm hashes the joined form values with SHA-256, puts
 * that hash in front of the payload, and encrypts the payload, the version string and the stored
 * app key as three separate RSA blocks. The JSON converter alongside is limited to string
 * dictionaries and does not write.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Encodings;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PelleVio
{
    public class Cryptography
    {
        private AsymmetricKeyParameter public_key;
        public string zipstring = string.Empty;
        public string buzzstring = string.Empty;

        public Cryptography()
        {
            // The asset is loaded by name without an extension; a missing asset yields null and
            // construction stops with an exception.
            TextAsset rawKey = (TextAsset)Resources.Load("error", typeof(TextAsset));
            if (rawKey == null)
            {
                throw new SystemException("error.cfg is missing, download it from API");
            }
            using (var reader = new StreamReader(LANRAREX_Utility.GenerateStreamFromString(rawKey.text)))
            {
                string data = reader.ReadToEnd();
                if (data.Contains("-----"))
                {
                    // Empty pieces are dropped when splitting on dash runs, so a PEM block splits
                    // into its BEGIN label, its body and its END label. Index 1 picks the body,
                    // which then has its line breaks removed.
                    data = data.Split(new string[] { "-----" }, System.StringSplitOptions.RemoveEmptyEntries)[1].Replace("\n", "");
                }
                buzzstring = data.Replace("\n", "");
                // ReadPublicKey parses the key from a fresh copy of the same resource and closes
                // this reader when done.
                public_key = ReadPublicKey(reader);
            }
        }


        public WWWForm EncryptForm(string encrypt_formString, string encrypt_string, string version_string = "")
        {
            // StripForHashing joins only the values, so a form string "a=1&b=2" is hashed as "12".
            string hashed = ConvertToHash256(StripForHashing(encrypt_formString));
            string result = DoEncrypt("hash=" + hashed + "&" + encrypt_string);

            WWWForm form = new WWWForm();
            form.AddField("code", result);
            form.AddField("v", DoEncrypt(version_string));
            form.AddField("s", DoEncrypt("app_key=" + ObscuredPrefs.GetString("version")));
            return form;
        }

        private string ConvertToHash256(string value)
        {
            StringBuilder Sb = new StringBuilder();

            using (var hash = SHA256.Create())
            {
                Byte[] result = hash.ComputeHash(Encoding.UTF8.GetBytes(value));
                // The output is 64 lowercase hex characters, two per hash byte.
                foreach (Byte b in result)
                    Sb.Append(b.ToString("x2"));
            }

            return Sb.ToString();
        }

        private byte[] ConvertFromBase64String(string input)
        {
            return Convert.FromBase64String(input.Replace("-", "+").Replace("_", "/"));
        }

        private string StripForHashing(string form_data)
        {
            string hashcode_stripped = string.Empty;
            // Each pair must contain '=', or val[1] is out of range and an exception is thrown.
            // Keys are dropped and values are joined in their original order.
            foreach (var val in form_data.Split('&').Select(x => x.Split('=')))
            {
                hashcode_stripped += val[1];
            }
            return hashcode_stripped;
        }

        private string DoEncrypt(string message)
        {
            string ret_value = string.Empty;


            if (string.IsNullOrEmpty(buzzstring))
            {
                PelleVio.DebugLog("NO KEYPATH");
                throw new Exception("The RSA engine has not been initialized with a certificate yet.");
            }
            else
            {
                // PKCS#1 v1.5 padding over a single RSA block means the UTF-8 message must fit in
                // the key size minus 11 bytes, and ProcessBlock throws for longer input. The
                // padding is random, so the same message encrypts differently on each call.
                var encryptEngine = new Pkcs1Encoding(new RsaEngine());
                encryptEngine.Init(true, public_key);

                byte[] byte_data = Encoding.UTF8.GetBytes(message);
                ret_value = Convert.ToBase64String(encryptEngine.ProcessBlock(byte_data, 0, byte_data.Length));
            }

            return ret_value;
        }

        private AsymmetricKeyParameter ReadPublicKey(StreamReader file_stream)
        {
            using (var reader = new StreamReader(LANRAREX_Utility.GenerateStreamFromString(((TextAsset)Resources.Load("error", typeof(TextAsset))).text)))
            {
                var publicKey = (AsymmetricKeyParameter)new PemReader(reader).ReadObject();

                file_stream.Close();
                return publicKey;
            }
        }
    }

    internal partial class CustomJsonDeserializer : JsonConverter
    {
        /// <summary>
        /// Applies only to types assignable to IDictionary&lt;string, string&gt;; with CanWrite
        /// false, Json.NET uses it only when reading.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<string, string>).IsAssignableFrom(objectType);
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
