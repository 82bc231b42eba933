/*
 * Builds random strings from the 36 digits and lowercase letters using a cryptographic generator,
 * drawing each character independently through unbiased index selection.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 文字列に関する便利メソッドを集めたクラス
/// </summary>
public static class StringUtils {
  private const String PASSWORD_CHARS = "0123456789abcdefghijklmnopqrstuvwxyz";

  /// <summary>
  /// パスワードとして適切に思えるランダムな文字列を作成
  /// </summary>
  /// <param name="length">作成する文字列の長さ</param>
  /// <returns>適切に思えるランダムな文字列</returns>
  public static String GeneratePassword(Int32 length) {

    // 結果となる文字列を作成
    var password = new StringBuilder(length);

    // 乱数生成器を初期化
    using (var rnd = new RNGCryptoServiceProvider()) {

      // 指定された文字数になるまでループ
      for (var i = 0; i < length; i++) {

        // 適切に思える文字を追加
        var randomIndex = NextIndex(rnd, PASSWORD_CHARS.Length);
        var c = PASSWORD_CHARS[randomIndex];
        password.Append(c);
      }
    }

    // 結果を返す
    return password.ToString();
  }

  /// <summary>
  /// Uses rejection sampling so every index is equally likely. For max 36, limit is 256 - 4 = 252,
  /// so bytes 252 to 255 are redrawn and each index maps to exactly 7 byte values. Requires max
  /// between 1 and 256.
  /// </summary>
  private static Int32 NextIndex(RandomNumberGenerator rng, Int32 max) {
    var buffer = new byte[1];
    var limit = 256 - (256 % max);
    do {
      rng.GetBytes(buffer);
    } while (buffer[0] >= limit);
    return buffer[0] % max;
  }
}
