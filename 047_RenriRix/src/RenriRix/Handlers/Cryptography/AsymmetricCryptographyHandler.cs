using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RenriRix.Handlers.Cryptography
{
   /// <summary>
   /// Asymmetic cryptography (public and private keys, e.g. RSA and PGP) handler.
   /// </summary>
   public class AsymmetricCryptographyHandler
   {
      private string PrivateKey { get; set; }
      private string PublicKey { get; set; }

      /// <summary>
      /// When no public key is given, the private key XML is used for encryption as well.
      /// </summary>
      public AsymmetricCryptographyHandler( string publicKey, string privateKey = null )
      {
         PrivateKey = privateKey;
         PublicKey = publicKey ?? privateKey;
      }

      /// <summary>
      /// <para>Encrypts a text in blocks of up to 100 bytes using the public RSA key stored in this object.</para>
      /// <para>Then converts the result to base64 string.</para>
      /// </summary>
      /// <param name="text">Text to encrypt.</param>
      /// <returns>Result Base64 string.</returns>
      public string Encrypt( string text )
      {
         if( String.IsNullOrEmpty( PublicKey ) )
         {
            throw new NullReferenceException( $"Cannot encrypt '{nameof( text )}', because PublicKey is missing." );
         }

         var bytes = Encoding.UTF8.GetBytes( text );

         byte[] encryptResult;
         using( var rsa = new RSACryptoServiceProvider() )
         {
            rsa.FromXmlString( PublicKey );

            var encryptedBlocks = new List<byte[]>();
            int toDo = bytes.Length;
            int blockSize = 100;
            int progress = 0;
            // This is the number of 100-byte blocks rounded up, with one extra when the length is
            // an exact multiple. Example: 250 bytes gives 3 blocks of 100, 100 and 50, and 200
            // bytes gives 3 blocks where the last is empty. Empty text encrypts a single empty
            // block.
            int nBlocks = ( bytes.Length + blockSize ) / blockSize;
            for( int blockIndex = 0; blockIndex < nBlocks; blockIndex++ )
            {
               if( toDo < progress + blockSize )
               {
                  blockSize = toDo - progress;
               }
               var bytesToWork = bytes.Skip( progress ).Take( blockSize ).ToArray();

               // PKCS#1 v1.5 padding limits each block to the key size in bytes minus 11. A
               // 100-byte block therefore needs a key of at least 888 bits.
               var encryptedResult = rsa.Encrypt( bytesToWork, false );
               encryptedBlocks.Add( encryptedResult );
               progress += blockSize;
            }

            // Each block is Base64 encoded and the blocks are joined with ':', then the whole
            // string is Base64 encoded again. Decrypt depends on this exact layering.
            encryptResult = Encoding.UTF8.GetBytes(
               String.Join( ":", encryptedBlocks.ConvertAll( block => Convert.ToBase64String( block ) ) ) );
         }

         return Convert.ToBase64String( encryptResult );
      }

      /// <summary>
      /// <para>Expects a base64 encoded string as parameter containing the encrypted data.</para>
      /// <para>Decrypts the received base64 string into a string of characters using the private RSA key stored in this object instance.</para>
      /// </summary>
      /// <param name="base64str">String containing base64 encoded encrypted data.</param>
      /// <returns>Decrypted string.</returns>
      public string Decrypt( string base64str )
      {
         if( String.IsNullOrEmpty( PrivateKey ) )
         {
            throw new NullReferenceException( $"Cannot decrypt '{nameof( base64str )}', because PrivateKey is missing." );
         }

         // Reverses Encrypt's layering. Blocks must be split on ':' in the same order, and any
         // malformed Base64 throws FormatException.
         var dataArray = Encoding.UTF8.GetString( Convert.FromBase64String( base64str ) )
            .Split( ':' )
            .ToList()
            .ConvertAll( base64Block => Convert.FromBase64String( base64Block ) )
            .ToList();

         byte[] outputBytes;
         using( var rsa = new RSACryptoServiceProvider() )
         {
            rsa.FromXmlString( PrivateKey );

            // Padding must match Encrypt's false (PKCS#1 v1.5), or decryption throws
            // CryptographicException.
            var decryptedBlocks = dataArray.ConvertAll( encryptedBlock => rsa.Decrypt( encryptedBlock, false ) );


            int bytesCount = 0;
            foreach( var block in decryptedBlocks )
            {
               bytesCount += block.Length;
            }

            // Blocks are joined in order before UTF-8 decoding, because a multi-byte character can
            // be split across two blocks.
            int index = 0;
            outputBytes = new byte[ bytesCount ];
            foreach( var block in decryptedBlocks )
            {
               int length = block.Length;
               Buffer.BlockCopy( block, 0, outputBytes, index, length );
               index += length;
            }
         }

         return Encoding.UTF8.GetString( outputBytes );
      }
   }
}
