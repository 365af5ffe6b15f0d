#!/bin/sh
# Build step: makes the ixraLix.Resource class from Resources/ with Debian's aapt (R.java),
# then turns R.java into C# const ints. Usage: gen_resource.sh <output .cs file>
set -e
cd "$(dirname "$0")"
OUT="$1"
TMP="$(mktemp -d)"
aapt package -m -J "$TMP" -S Resources -M Properties/AndroidManifest.xml \
    -I /usr/share/android-framework-res/framework-res.apk
mkdir -p "$(dirname "$OUT")"
{
    echo "// Generated at build time from Resources/ by aapt and gen_resource.sh; do not edit."
    echo "namespace ixraLix {"
    sed -E -n '/^public final class R/,$p' "$(find "$TMP" -name R.java)" \
        | sed -E -e 's/^public final class R \{/public partial class Resource {/' \
              -e 's/public static final class attr/public static class Attribute/' \
              -e 's/public static final class (\w)(\w*)/public static class \U\1\E\2/' \
              -e 's/public static final int\[\] /public static int[] /' \
              -e 's/public static final int /public const int /'
    echo "}"
} > "$OUT"
rm -rf "$TMP"
