#!/bin/bash
# Installs what the build, the tests and the site need (Debian 12, as root). The .NET SDK is on the machine already.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq --no-install-recommends mono-complete mono-fastcgi-server4 nginx postgresql libgdiplus curl >/dev/null
# Debian starts its own cluster on 5432; ours runs on 5433 from .run/pg.
echo "setup done"
