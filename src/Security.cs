/*
 * Encrypts and decrypts strings with RC4, keyed by the rc4Key game parameter read in Awake. Text
 * is UTF-8 encoded; encrypt returns Base64 and decrypt expects Base64. Because RC4 XORs data with
 * a keystream, one routine serves both directions. Each call rebuilds the key schedule and
 * restarts the stream at i = j = 0, so the same key always gives the same keystream.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TalsaTo
{	
	public class Security:SingletonBase<Security>
	{	
		private byte[] KEY;
		private EncryptOutputSelector m_encryptOutputSelector = new EncryptOutputSelector();
		
		public Security()
		{
		}

		protected override void Awake()
		{
			base.Awake ();
			initialize();
		}
		
		public string encrypt(string data)
		{
			Encoding aEncoding = Encoding.UTF8;
			return Convert.ToBase64String(encrypt(aEncoding.GetBytes(data)));	
		}
		
		public string decrypt(string data)
		{
			Encoding aEncoding = Encoding.UTF8;
			return aEncoding.GetString(encrypt(Convert.FromBase64String(data)));			
		}
		
		private void initialize()
		{
			Encoding aEncoding = Encoding.UTF8;
			// TableManager must already be set up when this Awake runs.
			string gameRc4Key = TableManagerExtension.getGameParamsItem(TableManager.instance).rc4Key;
			KEY = aEncoding.GetBytes(gameRc4Key);
		}

	    private class EncryptOutputSelector
        {
            private byte[] m_s = null;
            private int m_i;
            private int m_j;
            private Func<byte, byte> m_selector;

            public EncryptOutputSelector()
            {
                m_selector = (byte b) => select(b);
            }
            
            public void setData(byte[] s, int i, int j)
            {
                m_s = s;
                m_i = i;
                m_j = j;
            }
            
            public Func<byte, byte> selector { get { return m_selector; } }

            private byte select(byte b)
            {
                m_i = (m_i + 1)&0xff;
                m_j = (m_j+m_s[m_i])&0xff;
                Swap(m_s, m_i, m_j);				
                // Generation step: advance i, move j by s[i], swap the two entries, then XOR the
                // input byte with s[(s[i] + s[j]) mod 256]. The state carries over from byte to
                // byte within one call.
                return (byte)(b^m_s[(m_s[m_i]+m_s[m_j])&0xff]);
            }
        }

        private byte[] encrypt(byte[] data)
		{
			// ToArray forces the lazy Select at once, so the shared selector's state is used up
			// before any later call resets it.
			return encryptOutput(data).ToArray();
		}
		
		private byte[] encryptInitalize()
		{
			byte[] s = Enumerable.Range (0, 256).Select (i => (byte)i).ToArray ();
			for (int i = 0, j=0; i < 256; i++) {
				// The key repeats cyclically, for example a 5-byte key uses byte i % 5 at step i.
				j = (j + KEY [i % KEY.Length] + s[i]) & 0xff;
				Swap (s, i, j);
			}
			return s;
		}
		
		private System.Collections.Generic.IEnumerable<byte> encryptOutput(System.Collections.Generic.IEnumerable<byte> data)
		{	
			byte[] s = encryptInitalize ();
			int i = 0;
			int j = 0;
            
            m_encryptOutputSelector.setData(s, i, j);
            
			return data.Select (m_encryptOutputSelector.selector);
		}
		
		private static void Swap(byte[] s, int i, int j)
		{
			byte c = s[i];
			s[i]=s[j];
			s[j]=c;
		}
	}
}
